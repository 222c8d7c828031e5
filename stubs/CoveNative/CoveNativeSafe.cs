// Stand-in for the maker's CoveNative library (its CoveNativeSafe part): the Win32 error codes of
// winerror.h and the file attribute flags of winnt.h (values as the Windows SDK defines them) that the
// pool driver's records carry.
using System;

namespace CoveNativeSafe.winbase
{
    public enum WIN32_ERROR : uint
    {
        ERROR_SUCCESS = 0,
        ERROR_FILE_NOT_FOUND = 2,
        ERROR_ACCESS_DENIED = 5,
    }
}

namespace CoveNativeSafe.winioctl
{
    [Flags]
    public enum FILE_ATTRIBUTE_FLAGS : uint
    {
        FILE_ATTRIBUTE_READONLY = 0x1,
        FILE_ATTRIBUTE_HIDDEN = 0x2,
        FILE_ATTRIBUTE_SYSTEM = 0x4,
        FILE_ATTRIBUTE_DIRECTORY = 0x10,
        FILE_ATTRIBUTE_ARCHIVE = 0x20,
        FILE_ATTRIBUTE_NORMAL = 0x80,
    }
}
