using System.Runtime.InteropServices;
using System.Text;

namespace Native
{
	internal static class NativeMethods
	{
		/// <summary>
		/// Writes the Windows directory into buffer and returns its length in characters.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern uint GetWindowsDirectory(StringBuilder buffer, uint size);
	}
}
