/*
 * Holds a kind string, a StorageQuota and a maximum upload size stored as BigInteger.
 */
using System.Numerics;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class About
    {
        public string kind;
        public StorageQuota storageQuota;
        public BigInteger maxUploadSize;
    }
}
