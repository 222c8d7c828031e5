/*
 * Builds the drive list shown in the UI: online cloud drives from the store sorted by name,
 * followed by one entry for adding a new drive. Changes to drive records, and additions or
 * removals of volumes, raise a CloudDrives change on the UI thread, while IsSameStorable decides
 * when two stored items count as the same so that no change is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CloudDriveUI.DataInfo
{
    public sealed class CloudDrivesDataInfo : CoveUtil.DataInfo.BaseItemsDataInfo<CloudDriveComm.Info.CloudDriveInfo>
    {
        public IEnumerable<CloudDriveUI.UI.Model.IDrive> CloudDrives
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    // Items no longer in the store are skipped, so a cached item that has been
                    // removed produces no entry.
                    var onlineDrivesInfos = Items.Where(a => Store.IsInStore(a) && a.IsOnline).OrderBy(a => a.GetName(Store));
                    // The new-drive entry always ends the list; ToArray takes the snapshot while
                    // the lock is still held.
                    return onlineDrivesInfos.Select(a => (CoveUtil.DataInfo.BaseDataInfo)(new CloudDriveDataInfo(a))).Union(new CoveUtil.DataInfo.BaseDataInfo[] { new NewDriveDataInfo() })
                        .Cast<CloudDriveUI.UI.Model.IDrive>()
                        .ToArray();
                }
            }
        }

        public CloudDrivesDataInfo()
            : base(Store: Main.Store, GlobalCache: false, PropertyChangeTypes: PropertyChangeTypes.All)
        {
            RegisterWatchType<CloudDriveComm.Info.CloudDriveInfo>("CloudDrives");
            RegisterWatchType<CloudDriveComm.Info.BasicVolumeInfo>(PropertyChangeTypes.Added | PropertyChangeTypes.Removed, "CloudDrives");
            RegisterNoFilter("CloudDrives");

            RequireMarshalToUiThread = true;
        }

        /// <summary>
        /// Two drives match when their online state and name agree. Two volumes match when their
        /// labels are equal and both access path lists exist and hold the same paths in the same
        /// order, so a volume whose access paths are null never matches. Mixed types, or items of
        /// any other type, never match.
        /// </summary>
        protected override bool IsSameStorable(CoveUtil.OmniStore.IStorable Item1, CoveUtil.OmniStore.IStorable Item2)
        {
            var drive1 = Item1 as CloudDriveComm.Info.CloudDriveInfo;
            var drive2 = Item2 as CloudDriveComm.Info.CloudDriveInfo;
            if ((drive1 != null) && (drive2 != null))
            {
                return ((drive1.IsOnline == drive2.IsOnline) && (drive1.GetName(Store).Equals(drive2.GetName(Store))));
            }

            var volumeInfo1 = Item1 as CloudDriveComm.Info.BasicVolumeInfo;
            var volumeInfo2 = Item2 as CloudDriveComm.Info.BasicVolumeInfo;
            if ((volumeInfo1 != null) && (volumeInfo2 != null))
            {
                if ((volumeInfo1.Value.FileSystemProperties.pwszLabel.Equals(volumeInfo2.Value.FileSystemProperties.pwszLabel))
                    && (volumeInfo1.Value.AccessPaths != null)
                    && (volumeInfo2.Value.AccessPaths != null)
                    && volumeInfo1.Value.AccessPaths.Select(a => a.sAccessPath).SequenceEqual(volumeInfo2.Value.AccessPaths.Select(a => a.sAccessPath)))
                {
                    return true;
                }
                return false;
            }
            return false;
        }
    }
}
