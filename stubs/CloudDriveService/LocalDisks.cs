// Stand-in for the cloud drive service (a host): the computer's own disks, which the service lists
// beside the drives' disks (BasicDiskInfo, BasicVolumeInfo), so that the create and attach dialogs
// find a local volume for a drive's cache. Each fixed drive the framework reports is listed as a
// disk holding one volume of the same size, free space, label and file system.
using System;
using System.IO;
using CloudDriveComm.Info;
using CoveNative.Com;
using CoveNative.Info;
using CoveNative.winioctl;
using CoveUtil.OmniStore;

namespace CloudDriveServiceStandIn
{
    internal static class LocalDisks
    {
        public static void Add(Store store)
        {
            uint index = 0;
            foreach (var drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                    continue;
                var volume = new VdsBasicVolume
                {
                    VolumeProperties = new VdsCom.VDS_VOLUME_PROP { id = Guid.NewGuid() },
                    FileSystemProperties = new VdsCom.VDS_FILE_SYSTEM_PROP { type = FileSystem(drive.DriveFormat), pwszLabel = drive.VolumeLabel },
                    AccessPaths = new[] { new VdsAccessPath { sAccessPath = drive.Name } },
                    Size = (ulong)drive.TotalSize,
                    FreeSpace = (ulong)drive.AvailableFreeSpace,
                };
                store.Add(new BasicVolumeInfo { Value = volume });
                store.Add(new BasicDiskInfo
                {
                    Value = new VdsBasicDisk
                    {
                        DiskIndex = index,
                        BasicVolumes = new[] { volume.VolumeProperties.id },
                        // The framework doesn't tell the bus or the sector size: the bus stays
                        // unknown and the sector is the smallest there is.
                        DiskProperties2 = new VdsCom.VDS_DISK_PROP2
                        {
                            BusType = VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeUnknown,
                            dwDeviceType = FILE_DEVICE.FILE_DEVICE_DISK,
                            dwMediaType = STORAGE_MEDIA_TYPE.FixedMedia,
                            ulBytesPerSector = 512,
                            pwszDevicePath = @"\\.\PhysicalDrive" + index,
                        },
                    },
                });
                index++;
            }
        }

        private static VdsCom.VDS_FILE_SYSTEM_TYPE FileSystem(string format)
        {
            switch (format.ToUpperInvariant())
            {
                case "NTFS": return VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS;
                case "REFS": return VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_REFS;
                default: return VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_UNKNOWN;
            }
        }
    }
}
