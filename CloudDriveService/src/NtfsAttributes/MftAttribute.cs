using System;
using System.Collections.Generic;
using System.IO;
using Api.Models;
using NtfsNavigation;

namespace NtfsAttributes
{
	/// <summary>
	/// One attribute record of an MFT file record (ATTRIBUTE_RECORD_HEADER with its resident value or
	/// its run list).
	/// </summary>
	internal sealed partial class MftAttribute
	{
		/// <summary>
		/// The NTFS attribute type codes.
		/// </summary>
		public enum AttributeTypeCode : uint
		{
			StandardInformation = 0x10,
			AttributeList = 0x20,
			FileName = 0x30,
			ObjectId = 0x40,
			SecurityDescriptor = 0x50,
			VolumeName = 0x60,
			VolumeInformation = 0x70,
			Data = 0x80,
			IndexRoot = 0x90,
			IndexAllocation = 0xA0,
			Bitmap = 0xB0,
			ReparsePoint = 0xC0,
			EaInformation = 0xD0,
			Ea = 0xE0,
			LoggedUtilityStream = 0x100,
			End = 0xFFFFFFFF,
		}

		public AttributeTypeCode AttributeType { get; private set; }

		/// <summary>
		/// The length of the whole attribute record, header included.
		/// </summary>
		public uint TotalLength { get; private set; }

		/// <summary>
		/// The value of a resident attribute; null for a non-resident one.
		/// </summary>
		public byte[] ResidentData { get; private set; }

		/// <summary>
		/// The run list of a non-resident attribute; null for a resident one.
		/// </summary>
		public VcnToLcnMap VcnToLcn { get; private set; }

		/// <summary>
		/// The length of the attribute's value in bytes; long.MaxValue in a later extent of a
		/// non-resident value, which does not hold it, so that its stream runs to the end of its runs.
		/// </summary>
		public ulong RealSize { get; private set; }

		private MftAttribute()
		{
		}

		/// <summary>
		/// Reads one attribute record and leaves the stream at its end. At the end marker of a
		/// record's attributes, which has no length after it, returns an attribute of type End.
		/// </summary>
		public static MftAttribute Parse(Stream stream)
		{
			var o = new MftAttribute();
			var record = new byte[8];
			stream.Read(record, 0, 4);
			o.AttributeType = (AttributeTypeCode)BitConverter.ToUInt32(record, 0);
			if (o.AttributeType == AttributeTypeCode.End)
			{
				return o;
			}
			stream.Read(record, 4, 4);
			o.TotalLength = BitConverter.ToUInt32(record, 4);
			Array.Resize(ref record, checked((int)o.TotalLength));
			if (stream.Read(record, 8, record.Length - 8) != record.Length - 8)
			{
				throw new EndOfStreamException("The attribute record ends early.");
			}
			if (record[8] == 0)
			{
				// Resident: the value's length at 0x10 and its offset at 0x14.
				uint valueLength = BitConverter.ToUInt32(record, 0x10);
				o.ResidentData = new byte[valueLength];
				Buffer.BlockCopy(record, BitConverter.ToUInt16(record, 0x14), o.ResidentData, 0, checked((int)valueLength));
				o.RealSize = valueLength;
			}
			else
			{
				// Non-resident: the run list's offset at 0x20. The value's length at 0x30 is filled
				// only in the first extent, whose lowest VCN at 0x10 is 0.
				o.RealSize = BitConverter.ToUInt64(record, 0x10) == 0 ? BitConverter.ToUInt64(record, 0x30) : long.MaxValue;
				o.VcnToLcn = new VcnToLcnMap(ReadRuns(record, BitConverter.ToUInt16(record, 0x20)));
			}
			return o;
		}

		/// <summary>
		/// Decodes the mapping pairs: each run starts with a byte whose low nibble is the size of the
		/// run's length and whose high nibble is the size of its LCN, stored as a signed change from the
		/// LCN of the run before. An LCN size of 0 is a sparse run; a 0 byte ends the list.
		/// </summary>
		private static DataRun[] ReadRuns(byte[] record, int offset)
		{
			var runs = new List<DataRun>();
			long lcn = 0L;
			while (offset < record.Length && record[offset] != 0)
			{
				int lengthSize = record[offset] & 0x0F;
				int lcnSize = record[offset] >> 4;
				offset++;
				var run = new DataRun();
				run.length = ReadNumber(record, offset, lengthSize);
				offset += lengthSize;
				run.lcn = long.MinValue;
				if (lcnSize != 0)
				{
					lcn = checked(lcn + ReadNumber(record, offset, lcnSize));
					run.lcn = lcn;
				}
				offset += lcnSize;
				runs.Add(run);
			}
			return runs.ToArray();
		}

		/// <summary>
		/// A little-endian signed number of size bytes.
		/// </summary>
		private static long ReadNumber(byte[] record, int offset, int size)
		{
			long value = 0L;
			for (int index = size - 1; index >= 0; index--)
			{
				value = (value << 8) | record[offset + index];
			}
			if (size > 0 && size < 8 && (record[offset + size - 1] & 0x80) != 0)
			{
				value -= 1L << (8 * size);
			}
			return value;
		}

		public sealed partial class ResidentDataStream
		{
			private long position;
			private byte[] residentData;
		}

		public sealed partial class NonResidentDataStream
		{
			private long position;
			private long loadedVcn;
			private ClusterReader clusterReader;
			private VcnToLcnMap vcnToLcnMap;
			private byte[] clusterBuffer;
			private long streamLength;
			private long currentVcn;
			private long clusterStart;
		}
	}
}
