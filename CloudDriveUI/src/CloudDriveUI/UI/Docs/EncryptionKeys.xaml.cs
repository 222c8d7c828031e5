/*
 * A WPF page whose constructor only loads its XAML. A nested Model carries one drive's encryption
 * key details as plain get/set properties: provider, drive name and uid as text, size, creation
 * time, and the key in two text forms. It raises no change notifications, so a bound view shows
 * only the values present when the binding reads them.
 */
using System;
using System.Windows.Controls;
using CoveUtil.Info;

namespace CloudDriveUI.UI.Docs
{
    public sealed partial class EncryptionKeys : Page
    {
        public EncryptionKeys()
        {
            InitializeComponent();
        }

        public sealed class Model
        {
            private string _Provider;
            public string Provider { get { return _Provider; } set { _Provider = value; } }

            private string _DriveName;
            public string DriveName { get { return _DriveName; } set { _DriveName = value; } }

            private string _DriveUid;
            public string DriveUid { get { return _DriveUid; } set { _DriveUid = value; } }

            private DataSizeInfo _DriveSize;
            public DataSizeInfo DriveSize { get { return _DriveSize; } set { _DriveSize = value; } }

            private DateTime _Created;
            public DateTime Created { get { return _Created; } set { _Created = value; } }

            /// <summary>
            /// HexKey and LatinKey are separate strings; nothing here keeps them in step.
            /// </summary>
            private string _HexKey;
            public string HexKey { get { return _HexKey; } set { _HexKey = value; } }

            private string _LatinKey;
            public string LatinKey { get { return _LatinKey; } set { _LatinKey = value; } }
        }
    }
}
