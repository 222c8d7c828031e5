using System;

namespace Codec
{
  /// <summary>
  /// Pointer arithmetic for the driver records: the address offset bytes past pointer.
  /// </summary>
  internal static class HexFormatter
  {
    public static IntPtr Add(IntPtr pointer, int offset)
    {
      return IntPtr.Add(pointer, offset);
    }

    public static IntPtr Add(IntPtr pointer, IntPtr offset)
    {
      return new IntPtr(pointer.ToInt64() + offset.ToInt64());
    }

    public static IntPtr Add(IntPtr pointer, long offset)
    {
      return new IntPtr(pointer.ToInt64() + offset);
    }
  }
}
