/*
 * A WPF page whose constructor only loads its XAML. A nested Model carries one drive's passphrase
 * details as plain get/set properties: provider, drive name and uid as text, size, creation time,
 * the passphrase and its salt. It raises no change notifications, so a bound view shows only the
 * values present when the binding reads them.
 */
using System;
using System.Windows.Controls;
using CoveUtil.Info;

namespace CloudDriveUI.UI.Docs
{
    public sealed partial class EncryptionPassphrase : Page
    {
        public EncryptionPassphrase()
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

            private string _Passphrase;
            public string Passphrase { get { return _Passphrase; } set { _Passphrase = value; } }

            /// <summary>
            /// Salt is kept as text next to Passphrase; nothing here ties the two together.
            /// </summary>
            private string _Salt;
            public string Salt { get { return _Salt; } set { _Salt = value; } }
        }
    }
}
