// Stand-in for the maker's CoveNative library: the Virtual Disk Service property records and enums
// (values as the Windows SDK defines them) that the store's volume and disk items carry.
using System;

namespace CoveNative.Com
{
    public static class VdsCom
    {
        public enum VDS_FILE_SYSTEM_TYPE
        {
            VDS_FST_UNKNOWN = 0,
            VDS_FST_NTFS = 4,
            VDS_FST_REFS = 9,
        }

        public enum VDS_STORAGE_BUS_TYPE
        {
            BusTypeUnknown = 0,
            BusType1394 = 4,
            BusTypeUsb = 7,
            BusTypeiScsi = 9,
            BusTypeMmc = 0xd,
            BusTypeVirtual = 0xe,
            BusTypeFileBackedVirtual = 0xf,
        }

        public struct VDS_VOLUME_PROP
        {
            public Guid id;
        }

        public struct VDS_FILE_SYSTEM_PROP
        {
            public VDS_FILE_SYSTEM_TYPE type;
            public string pwszLabel;
        }

        public struct VDS_DISK_PROP2
        {
            public VDS_STORAGE_BUS_TYPE BusType;
            public winioctl.FILE_DEVICE dwDeviceType;
            public winioctl.STORAGE_MEDIA_TYPE dwMediaType;
            public uint ulBytesPerSector;
            public string pwszDevicePath;
        }
    }
}
