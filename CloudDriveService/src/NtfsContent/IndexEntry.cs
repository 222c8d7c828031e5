namespace NtfsContent
{
    using System;
    using System.IO;
    using NtfsLib.Mft.AttributeContent;

    /// <summary>
    /// One entry (INDEX_ENTRY) of a file-name index ($I30): the file's MFT reference and, as the key,
    /// its $FILE_NAME.
    /// </summary>
    internal sealed class IndexEntry
    {
        [Flags]
        public enum IndexEntryFlags : ushort
        {
            /// <summary>
            /// The entry ends with the VCN of the index record below it.
            /// </summary>
            SubNode = 1,
            /// <summary>
            /// The last entry of a node; it has no key.
            /// </summary>
            LastEntry = 2,
        }

        public ulong FileReference { get; private set; }

        public IndexEntryFlags Flags { get; private set; }

        /// <summary>
        /// The key; null in an entry without one (the last entry).
        /// </summary>
        public FileName FileName { get; private set; }

        /// <summary>
        /// The VCN of the index record below this entry, when Flags has SubNode.
        /// </summary>
        public ulong SubNodeVcn { get; private set; }

        private IndexEntry()
        {
        }

        /// <summary>
        /// Reads one entry of the index of the folder fileName and leaves the stream at its end.
        /// </summary>
        public static IndexEntry Parse(string fileName, Stream stream)
        {
            long start = stream.Position;
            var buffer = new byte[16];
            stream.Read(buffer, 0, 16);
            var o = new IndexEntry();
            o.FileReference = BitConverter.ToUInt64(buffer, 0);
            ushort length = BitConverter.ToUInt16(buffer, 8);
            ushort keyLength = BitConverter.ToUInt16(buffer, 10);
            o.Flags = (IndexEntryFlags)BitConverter.ToUInt16(buffer, 12);

            // An entry shorter than its header would never move the reader on.
            if (length < 16 + keyLength)
                throw new InvalidDataException("An index entry of " + fileName + " has a wrong length.");

            if (keyLength > 0)
            {
                var key = new byte[keyLength];
                stream.Read(key, 0, keyLength);
                o.FileName = FileName.Parse(new MemoryStream(key));
            }

            if ((o.Flags & IndexEntryFlags.SubNode) == IndexEntryFlags.SubNode)
            {
                stream.Seek(start + length - 8, SeekOrigin.Begin);
                stream.Read(buffer, 0, 8);
                o.SubNodeVcn = BitConverter.ToUInt64(buffer, 0);
            }

            stream.Seek(start + length, SeekOrigin.Begin);
            return o;
        }
    }
}
