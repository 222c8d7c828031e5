namespace NtfsContent
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// One index record (INDX) of $INDEX_ALLOCATION: the node at VCN Vcn of the index tree.
    /// </summary>
    internal sealed class IndexBlock
    {
        /// <summary>
        /// The size of an index record, as NTFS formats it.
        /// </summary>
        public const int IndexRecordLength = 4096;

        private const int SectorLength = 512;

        public ulong Vcn { get; private set; }

        public IndexNodeHeader IndexHeader { get; private set; }

        public IndexEntry[] IndexEntries { get; private set; }

        private IndexBlock()
        {
        }

        /// <summary>
        /// Reads the next IndexRecordLength bytes of the stream as an index record of the folder
        /// fileName. A record without the "INDX" signature is not in use and gives null.
        /// </summary>
        public static IndexBlock Parse(string fileName, Stream stream)
        {
            var record = new byte[IndexRecordLength];
            stream.Read(record, 0, IndexRecordLength);
            if (Encoding.ASCII.GetString(record, 0, 4) != "INDX")
                return null;

            // Update sequence: the last two bytes of each sector hold the number at usaOffset, and
            // the bytes they replaced follow that number in the array.
            int usaOffset = BitConverter.ToUInt16(record, 4);
            int usaCount = BitConverter.ToUInt16(record, 6);
            for (int i = 1; i < usaCount; i++)
            {
                int end = i * SectorLength - 2;
                if (record[end] != record[usaOffset] || record[end + 1] != record[usaOffset + 1])
                    throw new InvalidDataException("An index record of " + fileName + " fails its update sequence check.");
                record[end] = record[usaOffset + 2 * i];
                record[end + 1] = record[usaOffset + 2 * i + 1];
            }

            var o = new IndexBlock();
            o.Vcn = BitConverter.ToUInt64(record, 0x10);
            var str = new MemoryStream(record);
            str.Position = 0x18;
            o.IndexHeader = IndexNodeHeader.Parse(str);
            str.Position = 0x18 + o.IndexHeader.IndexEntryOffset;

            var entries = new List<IndexEntry>();
            while (true)
            {
                var entry = IndexEntry.Parse(fileName, str);
                entries.Add(entry);
                if ((entry.Flags & IndexEntry.IndexEntryFlags.LastEntry) == IndexEntry.IndexEntryFlags.LastEntry)
                    break;
                if (str.Position >= 0x18 + o.IndexHeader.IndexLength)
                    break;
            }

            o.IndexEntries = entries.ToArray();
            return o;
        }
    }
}
