namespace NtfsContent
{
    using System;
    using System.IO;

    /// <summary>
    /// The header of an index node (INDEX_HEADER), in $INDEX_ROOT and in each index record. Its
    /// offsets count from its own start.
    /// </summary>
    internal sealed class IndexNodeHeader
    {
        public uint IndexEntryOffset { get; private set; }

        /// <summary>
        /// The bytes in use: this header and the entries.
        /// </summary>
        public uint IndexLength { get; private set; }

        public uint AllocatedLength { get; private set; }

        /// <summary>
        /// True when the entries lead to child nodes in $INDEX_ALLOCATION.
        /// </summary>
        public bool HasChildren { get; private set; }

        private IndexNodeHeader()
        {
        }

        public static IndexNodeHeader Parse(Stream stream)
        {
            var buffer = new byte[16];
            stream.Read(buffer, 0, 16);
            return new IndexNodeHeader
            {
                IndexEntryOffset = BitConverter.ToUInt32(buffer, 0),
                IndexLength = BitConverter.ToUInt32(buffer, 4),
                AllocatedLength = BitConverter.ToUInt32(buffer, 8),
                HasChildren = (buffer[12] & 1) != 0,
            };
        }
    }
}
