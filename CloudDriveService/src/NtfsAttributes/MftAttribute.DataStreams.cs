/*
 * Exposes an MFT attribute's data as read-only, seekable streams: ResidentDataStream copies from
 * the attribute's resident byte array, and NonResidentDataStream reads clusters through a
 * ClusterReader using the attribute's VCN-to-LCN map. Both clamp Seek to the range 0 to Length and
 * route the Position setter through Seek. The non-resident stream keeps one cluster in a buffer
 * tagged by loadedVcn, and its Seek derives the current VCN and that cluster's start from the
 * position, which Read uses and advances by setting Position.
 */
using System;
using System.Diagnostics;
using System.IO;
using Api.Models;
using NtfsNavigation;

namespace NtfsAttributes
{
	[DebuggerDisplay("{AttributeType} ({TotalLength} Bytes)")]
	internal sealed partial class MftAttribute
	{
		public sealed partial class ResidentDataStream : Stream
		{
			public override bool CanRead => true;

			public override bool CanSeek => true;

			public override bool CanWrite => false;

			public override void Flush()
			{
			}

			public override long Length => residentData.Length;

			public override long Position
			{
				get { return position; }
				set { Seek(value, SeekOrigin.Begin); }
			}

			public ResidentDataStream(MftAttribute TheAttribute)
			{
				position = 0L;
				residentData = TheAttribute.ResidentData;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				// Clamps count to the bytes left, so at the end the copy is empty and 0 is
				// returned.
				count = checked((int)Math.Min(count, residentData.Length - Position));
				Buffer.BlockCopy(residentData, checked((int)position), buffer, offset, count);
				position = checked(position + count);
				return count;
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
					newPosition = checked(residentData.Length + offset);
					break;
				}
				newPosition = Math.Max(0L, newPosition);
				newPosition = Math.Min(residentData.Length, newPosition);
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

		public sealed partial class NonResidentDataStream : Stream
		{
			public override bool CanRead => true;

			public override bool CanSeek => true;

			public override bool CanWrite => false;

			public override void Flush()
			{
			}

			public override long Length => streamLength;

			public override long Position
			{
				get { return position; }
				set { Seek(value, SeekOrigin.Begin); }
			}

			public NonResidentDataStream(ClusterReader TheClusterReader, MftAttribute TheAttribute)
			{
				// -1 matches no VCN that Seek can produce, so the first Read always loads a
				// cluster.
				loadedVcn = -1L;
				clusterReader = TheClusterReader;
				vcnToLcnMap = TheAttribute.VcnToLcn;
				clusterBuffer = new byte[TheClusterReader.BytesPerCluster];
				// Length is mapped clusters times cluster size, capped at RealSize; e.g. 3
				// clusters of 4096 bytes with a real size of 10000 give 10000.
				streamLength = checked(Math.Min(vcnToLcnMap.LongLength * clusterReader.BytesPerCluster, (long)TheAttribute.RealSize));
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				if (position == streamLength)
				{
					return 0;
				}
				count = checked((int)Math.Min(count, streamLength - position));
				int totalRead = 0;
				while (true)
				{
					if (loadedVcn != currentVcn)
					{
						long lcn = vcnToLcnMap[checked((ulong)currentVcn)];
						// long.MinValue in the map marks a cluster with no disk location; its
						// bytes read as zeros without calling the reader.
						if (lcn != long.MinValue)
						{
							try
							{
								clusterReader.ReadCluster(lcn, ref clusterBuffer, 0);
								vcnToLcnMap.FindRun(checked((ulong)currentVcn));
							}
							catch (ClusterException ex)
							{
								// When the VCN lies in a known run, the failure is rethrown as
								// AttributeReadException with the run's LCN and length; otherwise
								// the original ClusterException propagates.
								DataRun? run = vcnToLcnMap.FindRun(checked((ulong)currentVcn));
								if (!run.HasValue)
								{
									throw;
								}
								throw new AttributeReadException(ex, run.Value.lcn, 0u, run.Value.length);
							}
						}
						else
						{
							Array.Clear(clusterBuffer, 0, clusterBuffer.Length);
						}
						loadedVcn = currentVcn;
					}
					// Example: with 4096-byte clusters and position 10000, Seek set currentVcn 2
					// and clusterStart 8192, so copying starts 1808 bytes into the buffer and
					// takes at most 2288 bytes.
					long offsetInCluster = checked(Position - clusterStart);
					int chunk = checked((int)Math.Min(count - totalRead, clusterReader.BytesPerCluster - offsetInCluster));
					Array.Copy(clusterBuffer, offsetInCluster, buffer, offset, chunk);
					// Setting Position runs Seek, which moves currentVcn to the next cluster once
					// this one is used up, so the next pass loads it.
					Position = checked(Position + chunk);
					totalRead = checked(totalRead + chunk);
					offset = checked(offset + chunk);
					if (totalRead == count || Position >= Length)
					{
						break;
					}
				}
				return totalRead;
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
				// Integer division gives the cluster holding the position; clusterStart is that
				// cluster's first byte in the stream.
				currentVcn = position / clusterReader.BytesPerCluster;
				clusterStart = checked(currentVcn * clusterReader.BytesPerCluster);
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
