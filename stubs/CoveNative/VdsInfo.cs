// Stand-in for the maker's CoveNative library: a basic volume and a basic disk as the Virtual Disk
// Service describes them, the values of the store's BasicVolumeInfo and BasicDiskInfo items.
using System;
using System.Collections.Generic;
using System.Linq;
using CoveNative.Com;

namespace CoveNative.Info
{
    /// <summary>
    /// One mount point of a volume: a drive root such as "D:\" or a folder.
    /// </summary>
    public struct VdsAccessPath
    {
        public string sAccessPath;
    }

    public class VdsBasicVolume
    {
        public VdsCom.VDS_VOLUME_PROP VolumeProperties;
        public VdsCom.VDS_FILE_SYSTEM_PROP FileSystemProperties;
        public VdsAccessPath[] AccessPaths;
        public ulong Size;
        public ulong FreeSpace;

        /// <summary>
        /// The disks of the given ones, of type T, that hold a part of this volume.
        /// </summary>
        public IEnumerable<T> GetVolumeDisks<T>(IEnumerable<VdsBasicDisk> disks) where T : VdsBasicDisk
        {
            return disks.OfType<T>().Where(d => d.BasicVolumes != null && d.BasicVolumes.Contains(VolumeProperties.id));
        }
    }

    public class VdsBasicDisk
    {
        public uint DiskIndex;
        public VdsCom.VDS_DISK_PROP2 DiskProperties2;

        /// <summary>
        /// Ids (VDS_VOLUME_PROP.id) of the basic volumes that lie on this disk.
        /// </summary>
        public Guid[] BasicVolumes;
    }
}
