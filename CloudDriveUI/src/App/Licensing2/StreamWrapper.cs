using System;
using System.IO;

namespace App.Licensing2
{
	/// <summary>
	/// Passes every call on to the wrapped stream, but closing or disposing it only flushes, so a
	/// BinaryWriter or CryptoStream built on it leaves the wrapped stream open.
	/// </summary>
	internal sealed class StreamWrapper : Stream
	{
		private readonly Stream inner;

		public StreamWrapper(Stream inner)
		{
			this.inner = inner;
		}

		public override bool CanRead => inner.CanRead;

		public override bool CanSeek => inner.CanSeek;

		public override bool CanWrite => inner.CanWrite;

		public override long Length => inner.Length;

		public override long Position
		{
			get { return inner.Position; }
			set { inner.Position = value; }
		}

		public override void Flush()
		{
			inner.Flush();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return inner.Read(buffer, offset, count);
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return inner.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			inner.SetLength(value);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			inner.Write(buffer, offset, count);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Flush();
			base.Dispose(disposing);
		}
	}
}
