/*
 * Provides the "Loading..." child that an expandable FolderDataInfo shows until its real children
 * arrive. It has no icon, cannot be selected and enumerates to an empty array.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;

namespace Placeholders2
{
    internal sealed class LoadingFolderInfo : CloudDriveUI.DataInfo.FolderDataInfo
    {

        public override ImageSource IconSource
        {
            get
            {
                return null;
            }
        }

        public override bool CanSelect
        {
            get
            {
                return false;
            }
        }

        protected override IEnumerable<CloudDriveUI.DataInfo.FolderDataInfo> EnumerateChildren()
        {
            return new CloudDriveUI.DataInfo.FolderDataInfo[0];
        }

        /// <summary>
        /// Passing false for expandable keeps this node from creating a placeholder of its own.
        /// Having a parent means it never runs the root auto-expand and select path.
        /// </summary>
        public LoadingFolderInfo(CloudDriveUI.DataInfo.FolderDataInfo ParentFolder) : base(ParentFolder, "Loading...", false)
        {
        }
    }
}
