// Stand-in for the maker's CoveNative library: its extension methods on path strings.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace CoveNative.Extensions
{
    public static class StringExtensions
    {
        public static string EnsureSingleBackslashAtEnd(this string path)
        {
            return path.TrimEnd('\\') + "\\";
        }

        public static string EnsureNoBackslashAtEnd(this string path)
        {
            return path.TrimEnd('\\');
        }

        public static string EnsureNoBackslashAtStart(this string path)
        {
            return path.TrimStart('\\');
        }

        public static string GetFullPathName(this string path)
        {
            return Path.GetFullPath(path);
        }

        public static bool FileExists(this string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// True for the root of a drive letter, such as "D:\" or "D:".
        /// </summary>
        public static bool IsRootDirectory(this string path)
        {
            return path != null && (path.Length == 2 || path.Length == 3) && char.IsLetter(path[0]) && path[1] == ':' && (path.Length == 2 || path[2] == '\\');
        }

        /// <summary>
        /// The drive ("D:") of a path that starts with a drive letter, else null (a network or
        /// relative path).
        /// </summary>
        public static string GetDrive(this string path)
        {
            if (path != null && path.Length >= 2 && char.IsLetter(path[0]) && path[1] == ':')
                return path.Substring(0, 2);
            return null;
        }

        /// <summary>
        /// "D:" becomes "\\.\D:", the path that opens the volume itself.
        /// </summary>
        public static string MakeDevicePath(this string drive)
        {
            return @"\\.\" + drive.TrimEnd('\\');
        }

        /// <summary>
        /// Writes the buffered data of the file or volume at this path to its disk. Returns false
        /// where that can't be done (no Windows, no access to the device).
        /// </summary>
        public static bool FlushFileBuffers(this string path)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            using (var handle = CreateFile(path, GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE, IntPtr.Zero, OPEN_EXISTING, 0, IntPtr.Zero))
            {
                if (handle.IsInvalid)
                    return false;
                return FlushFileBuffers(handle);
            }
        }

        private const uint GENERIC_READ = 0x80000000;
        private const uint GENERIC_WRITE = 0x40000000;
        private const uint FILE_SHARE_READ = 1;
        private const uint FILE_SHARE_WRITE = 2;
        private const uint OPEN_EXISTING = 3;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flags, IntPtr template);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FlushFileBuffers(SafeFileHandle handle);
    }
}
