// Stand-in for the maker's CloudDriveComm library: the computer's basic volumes and disks as the
// service lists them in its store (CloudDriveComm.Info).
using System.Collections.Generic;
using System.Linq;
using CoveNative.Info;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info
{
    public sealed class BasicVolumeInfo : StorableBase
    {
        public VdsBasicVolume Value { get; set; }

        /// <summary>
        /// The volume's label and first access path, e.g. "Data (D:\)"; a volume without a label
        /// is called "Local Disk".
        /// </summary>
        public string GetName(Store store)
        {
            string label = string.IsNullOrWhiteSpace(Value.FileSystemProperties.pwszLabel) ? "Local Disk" : Value.FileSystemProperties.pwszLabel;
            string path = GetBestAccessPath(store);
            return path == null ? label : string.Format("{0} ({1})", label, path);
        }

        public IEnumerable<string> GetAllAccessPaths(Store store)
        {
            return Value.AccessPaths == null ? new string[0] : Value.AccessPaths.Select(p => p.sAccessPath).Where(p => !string.IsNullOrEmpty(p)).ToArray();
        }

        /// <summary>
        /// A drive letter root if the volume has one, else its shortest mount folder; null when it
        /// has no access path.
        /// </summary>
        public string GetBestAccessPath(Store store)
        {
            return GetAllAccessPaths(store).OrderBy(p => p.Length).FirstOrDefault();
        }

        /// <summary>
        /// The stored basic disks that hold a part of this volume.
        /// </summary>
        public IEnumerable<BasicDiskInfo> GetVolumeDisks(Store store)
        {
            return store.GetObjects<BasicDiskInfo>().Where(d => d.Value?.BasicVolumes != null && d.Value.BasicVolumes.Contains(Value.VolumeProperties.id)).ToArray();
        }
    }

    public sealed class BasicDiskInfo : StorableBase
    {
        public VdsBasicDisk Value { get; set; }
    }

    /// <summary>
    /// A disk without partitions.
    /// </summary>
    public sealed class UnallocatedDiskInfo : StorableBase
    {
    }
}
