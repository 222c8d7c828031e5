/*
 * Works out a cache mode and read, write and total sizes from a CloudDriveInfo, once, in the
 * constructor. When the write cache is not fixed, the mode is Expandable and only the read size is
 * known. When it is fixed and the write map limit equals the cache size, the mode is Fixed and all
 * three sizes are equal. Otherwise the mode is Proportional: the total is split into the write
 * limit and what remains for reads. CacheTypeText maps the mode to a localized label.
 */
using CloudDriveComm.Info;
using CloudDriveUI.My.Resources;

namespace CacheModels
{
    internal sealed class CacheConfiguration
    {
        private CacheMode _CacheType;
        private ulong _ReadCacheSize;
        private ulong? _WriteCacheSize;
        private ulong? _TotalCacheSize;

        public CacheMode CacheType
        {
            get
            {
                return _CacheType;
            }
        }

        public string CacheTypeText
        {
            get
            {
                switch (CacheType)
                {
                    case CacheMode.Expandable:
                        return ResourceUI.CacheTypes_Expandable;
                    case CacheMode.Fixed:
                        return ResourceUI.CacheTypes_Fixed;
                    case CacheMode.Proportional:
                        return ResourceUI.CacheTypes_Proportional;
                    default:
                        // Any value outside the three enum members shows as "?".
                        return "?";
                }
            }
        }

        public ulong ReadCacheSize
        {
            get
            {
                return _ReadCacheSize;
            }
        }

        public ulong? WriteCacheSize
        {
            get
            {
                return _WriteCacheSize;
            }
        }

        public ulong? TotalCacheSize
        {
            get
            {
                return _TotalCacheSize;
            }
        }

        public CacheConfiguration(CloudDriveInfo CloudDriveInfo)
        {
            if (CloudDriveInfo.WriteCacheFixed)
            {
                // Equal limits mean reads and writes share the whole cache, so each size reports
                // the full cache size.
                if (CloudDriveInfo.WriteMapMaximumSize == CloudDriveInfo.CacheSize)
                {
                    _CacheType = CacheMode.Fixed;
                    _ReadCacheSize = CloudDriveInfo.CacheSize;
                    _WriteCacheSize = CloudDriveInfo.CacheSize;
                    _TotalCacheSize = CloudDriveInfo.CacheSize;
                }
                else
                {
                    _CacheType = CacheMode.Proportional;
                    _TotalCacheSize = CloudDriveInfo.CacheSize;
                    // The checked subtraction throws OverflowException instead of wrapping if the
                    // write limit exceeds the cache size. A 10 GB cache with a 4 GB write limit
                    // leaves 6 GB for reads.
                    _ReadCacheSize = checked(CloudDriveInfo.CacheSize - CloudDriveInfo.WriteMapMaximumSize);
                    _WriteCacheSize = CloudDriveInfo.WriteMapMaximumSize;
                }
            }
            else
            {
                _CacheType = CacheMode.Expandable;
                _ReadCacheSize = CloudDriveInfo.CacheSize;
                // Null write and total sizes mean they have no fixed bound in this mode.
                _WriteCacheSize = null;
                _TotalCacheSize = null;
            }
        }

        public enum CacheMode
        {
            Expandable,
            Fixed,
            Proportional,
        }
    }
}
