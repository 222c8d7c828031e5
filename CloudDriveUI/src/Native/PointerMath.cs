using System;

namespace Native
{
	internal static class PointerMath
	{
		/// <summary>
		/// The address offset bytes past pointer.
		/// </summary>
		public static IntPtr Add(IntPtr pointer, int offset)
		{
			return IntPtr.Add(pointer, offset);
		}
	}
}
