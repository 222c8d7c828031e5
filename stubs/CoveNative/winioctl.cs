// Stand-in for the maker's CoveNative library: the device and media types of winioctl.h (values as
// the Windows SDK defines them).
namespace CoveNative.winioctl
{
    public enum FILE_DEVICE : uint
    {
        FILE_DEVICE_DISK = 7,
    }

    public enum STORAGE_MEDIA_TYPE : uint
    {
        Unknown = 0,
        RemovableMedia = 11,
        FixedMedia = 12,
    }
}
