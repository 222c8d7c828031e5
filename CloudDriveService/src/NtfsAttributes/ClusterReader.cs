using System;
using System.IO;

namespace NtfsNavigation
{
	/// <summary>
	/// Reads whole clusters of a volume from a stream over the volume (a device or an image file).
	/// </summary>
	internal sealed class ClusterReader
	{
		private readonly Stream volume;

		public ClusterReader(Stream TheVolume, int TheBytesPerCluster)
		{
			volume = TheVolume;
			BytesPerCluster = TheBytesPerCluster;
		}

		public int BytesPerCluster { get; }

		/// <summary>
		/// Copies cluster lcn into buffer at offset. A cluster outside the volume, or one that the
		/// stream does not give whole, throws a ClusterException.
		/// </summary>
		public void ReadCluster(long lcn, ref byte[] buffer, int offset)
		{
			long start = checked(lcn * BytesPerCluster);
			if (lcn < 0L || start + BytesPerCluster > volume.Length)
			{
				throw new ClusterException("Cluster " + lcn + " lies outside the volume.");
			}
			volume.Seek(start, SeekOrigin.Begin);
			int done = 0;
			while (done < BytesPerCluster)
			{
				int read = volume.Read(buffer, offset + done, BytesPerCluster - done);
				if (read == 0)
				{
					throw new ClusterException("Cluster " + lcn + " could not be read whole.");
				}
				done += read;
			}
		}
	}

	internal sealed class ClusterException : Exception
	{
		public ClusterException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// A cluster of an attribute's run could not be read; tells the run (its first LCN and its
	/// length in clusters) and, where known, the cluster of the run that failed (0: the run).
	/// </summary>
	internal sealed class AttributeReadException : Exception
	{
		public AttributeReadException(Exception TheInnerException, long TheLcn, uint TheClusterInRun, long TheLength)
			: base("Reading the run of " + TheLength + " clusters at LCN " + TheLcn + " failed at its cluster " + TheClusterInRun + ".", TheInnerException)
		{
			Lcn = TheLcn;
			Length = TheLength;
		}

		public long Lcn { get; }

		public long Length { get; }
	}
}
