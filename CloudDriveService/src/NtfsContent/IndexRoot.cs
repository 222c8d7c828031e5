namespace NtfsContent
{
    using System;
    using System.IO;

    internal sealed class IndexRoot
    {
        private uint privateAttributeType;

        public uint AttributeType
        {
            get
            {
                return this.privateAttributeType;
            }
        }

        private uint privateCollationRule;

        public uint CollationRule
        {
            get
            {
                return this.privateCollationRule;
            }
        }

        private uint privateIndexAllocationEntryLength;

        public uint IndexAllocationEntryLength
        {
            get
            {
                return this.privateIndexAllocationEntryLength;
            }
        }

        private byte privateClustersPerIndexEntry;

        public byte ClustersPerIndexEntry
        {
            get
            {
                return this.privateClustersPerIndexEntry;
            }
        }

        private IndexNodeHeader privateIndexHeader;

        public IndexNodeHeader IndexHeader
        {
            get
            {
                return this.privateIndexHeader;
            }
        }

        private IndexEntry[] privateIndexEntries;

        public IndexEntry[] IndexEntries
        {
            get
            {
                return this.privateIndexEntries;
            }
        }

        private IndexRoot()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static IndexRoot Parse(string fileName, System.IO.Stream dataStream)
        {
            var o = new IndexRoot();

            var buffer  = new byte[4];
            var buffer2 = new byte[1];

            dataStream.Read(buffer, 0, 4);
            o.privateAttributeType = BitConverter.ToUInt32(buffer, 0);

            dataStream.Read(buffer, 0, 4);
            o.privateCollationRule = BitConverter.ToUInt32(buffer, 0);

            dataStream.Read(buffer, 0, 4);
            o.privateIndexAllocationEntryLength = BitConverter.ToUInt32(buffer, 0);

            dataStream.Read(buffer2, 0, 1);
            o.privateClustersPerIndexEntry = buffer2[0];

            dataStream.Read(buffer, 0, 3);

            long startingPosition = dataStream.Position;

            o.privateIndexHeader = IndexNodeHeader.Parse(dataStream);

            dataStream.Seek(
                (long)o.privateIndexHeader.IndexEntryOffset - (dataStream.Position - startingPosition),
                SeekOrigin.Current);


            var entries = new System.Collections.Generic.List<IndexEntry>(4);

            while (true)
            {
                // Parse Index Entrries
                var entry = IndexEntry.Parse(fileName, dataStream);
                entries.Add(entry);

                if ((entry.Flags & IndexEntry.IndexEntryFlags.LastEntry) == IndexEntry.IndexEntryFlags.LastEntry)
                    break;

                if (dataStream.Position == dataStream.Length)
                    break;
            }

            o.privateIndexEntries = entries.ToArray();

            return o;
        }
    }
}
