using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace CloudDrive.Tests.Service
{
    /// <summary>Unmanaged blocks for the driver record tests, each filled with one byte and freed after the test.</summary>
    public abstract class UnmanagedMemoryTests : IDisposable
    {
        readonly List<IntPtr> blocks = new List<IntPtr>();
        readonly byte fill;

        protected UnmanagedMemoryTests(byte fill)
        {
            this.fill = fill;
        }

        protected IntPtr Alloc(int size)
        {
            IntPtr memory = Marshal.AllocHGlobal(size);
            blocks.Add(memory);
            for (int i = 0; i < size; i++)
                Marshal.WriteByte(memory, i, fill);
            return memory;
        }

        public void Dispose()
        {
            blocks.ForEach(Marshal.FreeHGlobal);
        }
    }
}
