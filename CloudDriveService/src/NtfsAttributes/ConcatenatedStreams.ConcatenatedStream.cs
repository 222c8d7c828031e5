/*
 * Presents an ordered list of streams as one read-only, seekable stream whose bytes are the parts
 * laid end to end, cut off at a real length. Seek only clamps and stores the logical position, and
 * the Position setter goes through it. Read maps that position to a part and offset with
 * LocateStream, re-seeks the part when its own position differs, and loops across part boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NtfsAttributes
{
	internal sealed partial class ConcatenatedStreams
	{
		private sealed partial class ConcatenatedStream : Stream
		{
			public override bool CanRead => true;

			public override bool CanSeek => true;

			public override bool CanWrite => false;

			public override void Flush()
			{
				foreach (Stream stream in streams)
				{
					stream.Flush();
				}
			}

			public override long Length => streamLength;

			public override long Position
			{
				get { return position; }
				set { Seek(value, SeekOrigin.Begin); }
			}

			/// <summary>
			/// Length is the sum of the part lengths capped at TheRealLength, so bytes of the last
			/// part beyond the real length are never readable; both the sum and the cast are
			/// checked and throw OverflowException past long.MaxValue.
			/// </summary>
			public ConcatenatedStream(IList<Stream> TheDataStreams, ulong TheRealLength)
			{
				streams = TheDataStreams;
				foreach (Stream current in streams)
				{
					streamLength = checked(streamLength + current.Length);
				}
				streamLength = Math.Min(streamLength, checked((long)TheRealLength));
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int result;
				if (position == streamLength)
				{
					result = 0;
				}
				else
				{
					int toRead = 0;
					int read;
					long start = position;
					while (count > 0)
					{
						StreamLocation location = LocateStream(position);
						Stream stream = streams[location.streamIndex];
						// Each pass reads at most to the end of the current part and never past
						// the logical length.
						toRead = checked((int)Math.Min(count, stream.Length - location.streamOffset));
						toRead = checked((int)Math.Min(toRead, streamLength - position));
						if (stream.Position != location.streamOffset)
						{
							stream.Seek(location.streamOffset, SeekOrigin.Begin);
						}
						read = stream.Read(buffer, offset, toRead);
						// Advancing through the Position setter runs Seek, which clamps to Length.
						Position = checked(Position + read);
						count = checked(count - read);
						offset = checked(offset + read);
						// A short read or nothing left to read ends the call; the result is how
						// far the position moved.
						if (toRead == 0 || read < toRead)
						{
							break;
						}
					}
					result = checked((int)(position - start));
				}
				return result;
			}

			private StreamLocation LocateStream(long offset)
			{
				long total = 0L;
				StreamLocation location;
				int lastIndex = checked(streams.Count - 1);
				for (int index = 0; index <= lastIndex; index = checked(index + 1))
				{
					total = checked(total + streams[index].Length);
					if (total > offset)
					{
						location = default(StreamLocation);
						location.streamIndex = index;
						// Example: parts of 100 and 50 with offset 120: the running total first
						// exceeds 120 at 150, giving offset 50 - (150 - 120) = 20 in the second
						// part.
						location.streamOffset = checked(streams[index].Length - (total - offset));
						return location;
					}
				}
				// An offset at or past the combined end maps to the end of the last part.
				int last = checked(streams.Count - 1);
				location = default(StreamLocation);
				location.streamIndex = last;
				location.streamOffset = streams[last].Length;
				return location;
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				long newPosition = 0L;
				switch (origin)
				{
				case SeekOrigin.Begin:
					newPosition = offset;
					break;
				case SeekOrigin.Current:
					newPosition = checked(position + offset);
					break;
				case SeekOrigin.End:
					newPosition = checked(streamLength + offset);
					break;
				}
				newPosition = Math.Max(0L, newPosition);
				newPosition = Math.Min(streamLength, newPosition);
				position = newPosition;
				return newPosition;
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}
		}
	}
}
