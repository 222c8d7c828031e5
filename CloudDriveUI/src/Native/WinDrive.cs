using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Native
{
	internal static class WinDrive
	{
		private const uint GenericReadWrite = 0xC0000000;
		private const uint ShareReadWrite = 0x00000003;
		private const uint OpenExisting = 3;
		private const uint FlagOverlapped = 0x40000000;

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern SafeFileHandle CreateFile(string fileName, uint desiredAccess, uint shareMode, IntPtr securityAttributes, uint creationDisposition, uint flagsAndAttributes, IntPtr templateFile);

		/// <summary>
		/// Opens an existing device, volume or file path. Without readWrite the handle has no data
		/// access, which is enough for queries; shared lets others read and write meanwhile;
		/// overlapped opens it for asynchronous I/O. Throws Win32Exception on failure.
		/// </summary>
		public static SafeFileHandle OpenPath(string path, bool readWrite, bool shared, bool overlapped)
		{
			SafeFileHandle handle = CreateFile(path, readWrite ? GenericReadWrite : 0, shared ? ShareReadWrite : 0, IntPtr.Zero, OpenExisting, overlapped ? FlagOverlapped : 0, IntPtr.Zero);
			if (handle.IsInvalid)
				throw new Win32Exception(Marshal.GetLastWin32Error());
			return handle;
		}
	}
}
