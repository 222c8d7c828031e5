using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Native
{
	internal static class WinDriveIoctl
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool DeviceIoControl(SafeFileHandle device, int controlCode, IntPtr inBuffer, int inBufferSize, IntPtr outBuffer, int outBufferSize, out int bytesReturned, IntPtr overlapped);

		/// <summary>
		/// Asks the disk under the handle for its geometry with partition and detection data
		/// (NativeDefinitions.Code40) and reads the reply. Throws Win32Exception on failure.
		/// </summary>
		public static NativeDefinitions.NativeRecordReader GetVolumeGuidPathIoctl(SafeFileHandle handle)
		{
			IntPtr buffer = Marshal.AllocHGlobal(NativeDefinitions.ReadBufferSize);
			try
			{
				int returned;
				if (!DeviceIoControl(handle, NativeDefinitions.Code40, IntPtr.Zero, 0, buffer, NativeDefinitions.ReadBufferSize, out returned, IntPtr.Zero))
					throw new Win32Exception(Marshal.GetLastWin32Error());
				NativeDefinitions.NativeRecordReader reply = new NativeDefinitions.NativeRecordReader();
				reply.ReadFromPointer(buffer);
				return reply;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}
	}
}
