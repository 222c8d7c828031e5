using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CloudDriveUI.UI.Helpers
{
	/// <summary>
	/// A window without the standard frame covers the taskbar when maximized. This limits the
	/// maximized size and position to the work area of the monitor the window is on.
	/// </summary>
	internal static class MaximizeFixer
	{
		private const int WM_GETMINMAXINFO = 0x0024;
		private const int MONITOR_DEFAULTTONEAREST = 2;

		public static void Register(Window window)
		{
			// The window handle exists only from SourceInitialized on.
			window.SourceInitialized += (sender, e) =>
			{
				HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
				if (source != null)
					source.AddHook(WindowProc);
			};
		}

		private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg != WM_GETMINMAXINFO)
				return IntPtr.Zero;

			IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);
			var monitorInfo = new MONITORINFO();
			monitorInfo.cbSize = Marshal.SizeOf(typeof(MONITORINFO));
			if (monitor == IntPtr.Zero || !GetMonitorInfo(monitor, ref monitorInfo))
				return IntPtr.Zero;

			// The maximized position is relative to the monitor, the size is the work area's.
			var minMaxInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
			minMaxInfo.ptMaxPosition.x = monitorInfo.rcWork.left - monitorInfo.rcMonitor.left;
			minMaxInfo.ptMaxPosition.y = monitorInfo.rcWork.top - monitorInfo.rcMonitor.top;
			minMaxInfo.ptMaxSize.x = monitorInfo.rcWork.right - monitorInfo.rcWork.left;
			minMaxInfo.ptMaxSize.y = monitorInfo.rcWork.bottom - monitorInfo.rcWork.top;
			Marshal.StructureToPtr(minMaxInfo, lParam, true);

			// Not handled, so the window still applies its own minimum and maximum sizes.
			return IntPtr.Zero;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct POINT
		{
			public int x;
			public int y;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MINMAXINFO
		{
			public POINT ptReserved;
			public POINT ptMaxSize;
			public POINT ptMaxPosition;
			public POINT ptMinTrackSize;
			public POINT ptMaxTrackSize;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MONITORINFO
		{
			public int cbSize;
			public RECT rcMonitor;
			public RECT rcWork;
			public int dwFlags;
		}

		[DllImport("user32.dll")]
		private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

		[DllImport("user32.dll")]
		[return: MarshalAs(UnmanagedType.Bool)]
		private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MONITORINFO lpmi);
	}
}
