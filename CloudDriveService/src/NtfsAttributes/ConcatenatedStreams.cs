using System.Collections.Generic;
using System.IO;

namespace NtfsAttributes
{
	internal sealed partial class ConcatenatedStreams
	{
		/// <summary>
		/// One read-only stream over the given streams one after the other, cut to TheRealLength bytes:
		/// the value of an attribute whose runs lie in several attribute records.
		/// </summary>
		public static Stream Join(IList<Stream> TheDataStreams, ulong TheRealLength)
		{
			return new ConcatenatedStream(TheDataStreams, TheRealLength);
		}

		private sealed partial class ConcatenatedStream
		{
			private IList<Stream> streams;
			private long streamLength;
			private long position;

			/// <summary>
			/// A position of the joined stream as the stream that holds it and the offset in that stream.
			/// </summary>
			private struct StreamLocation
			{
				public int streamIndex;
				public long streamOffset;
			}
		}
	}
}
