// Stand-in for the maker's CloudDriveComm library: marker objects the UI leaves in the service's
// store (CloudDriveComm.Info.Tags) and a drive's metrics record (CloudDriveComm.Info.Cloud.Metrics).
using System;
using System.Security.Cryptography;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info.Tags
{
    /// <summary>
    /// A caution the user has dismissed, named by Tag.
    /// </summary>
    public sealed class NoCaution : StorableBase
    {
        public string Tag { get; set; }
    }

    /// <summary>
    /// While present, the cache of a new drive may be put on a pooled disk.
    /// </summary>
    public sealed class AllowCacheOnDrivePoolTag : StorableBase
    {
    }
}

namespace CloudDriveComm.Info.Cloud.Metrics
{
    /// <summary>
    /// A drive's metrics record (a child of the drive).
    /// </summary>
    public sealed class CloudDriveMetrics : StorableBase
    {
        /// <summary>
        /// The id under which the drive's metrics are reported: a hash of the drive's Uid, so the
        /// Uid itself is not given away.
        /// </summary>
        public Guid GetCloudObjectId(CloudDriveInfo cloudDrive)
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(cloudDrive.Uid.ToByteArray()));
        }
    }
}
