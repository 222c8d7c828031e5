/*
 * Holds a limit and three usage figures as BigInteger, so values beyond the range of long still
 * fit.
 */
using System.Numerics;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class StorageQuota
    {
        public BigInteger limit;
        public BigInteger usage;
        public BigInteger usageInDrive;
        public BigInteger usageInDriveTrash;
    }
}
