using System;

namespace Native
{
	/// <summary>
	/// A native reply structure that reads itself from unmanaged memory.
	/// </summary>
	internal interface IRecordReader
	{
		void ReadFromPointer(IntPtr pointer);

		int SizeOfHeader();
	}
}
