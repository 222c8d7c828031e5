namespace NtfsLib.Mft.AttributeList
{
    using System;
    using System.IO;
    using System.Text;

    internal sealed class AttributeListEntry
    {
        private NtfsAttributes.MftAttribute.AttributeTypeCode privateAttributeType;

        public NtfsAttributes.MftAttribute.AttributeTypeCode AttributeType
        {
            get
            {
                return this.privateAttributeType;
            }
        }

        private ushort privateRecordLength;

        public ushort RecordLength
        {
            get
            {
                return this.privateRecordLength;
            }
        }

        private ulong privateStartingVcn;

        /// <summary>
        /// The starting VCN of this attribute record
        /// </summary>
        public ulong StartingVcn
        {
            get
            {
                return this.privateStartingVcn;
            }
        }

        private ulong privateBaseFileReference;

        /// <summary>
        /// A file reference to the base FILE record
        /// </summary>
        public ulong BaseFileReference
        {
            get
            {
                return this.privateBaseFileReference;
            }
        }

        private ushort privateAttributeId;

        /// <summary>
        /// A unique identifier for this attribute record
        /// </summary>
        public ushort AttributeId
        {
            get
            {
                return this.privateAttributeId;
            }
        }

        private string privateName;

        /// <summary>
        /// The name of the attribute
        /// </summary>
        public string Name
        {
            get
            {
                return this.privateName;
            }
        }

        private AttributeListEntry()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static AttributeListEntry Parse(Stream stream)
        {
            var o = new AttributeListEntry();

            var buffer = new byte[8];

            // 32 bit buffer used once
            var buffer2 = new byte[4];

            // 16 bit buffer used 4 times
            var buffer3 = new byte[2];
            long start = stream.Position;

            stream.Read(buffer2, 0, 4);
            o.privateAttributeType = (NtfsAttributes.MftAttribute.AttributeTypeCode)BitConverter.ToUInt32(buffer2, 0);

            stream.Read(buffer3, 0, 2);
            o.privateRecordLength = BitConverter.ToUInt16(buffer3, 0);

            stream.Read(buffer3, 0, 1);
            byte nameLength = buffer3[0];

            stream.Read(buffer3, 0, 1);
            byte nameOffset = buffer3[0];

            stream.Read(buffer, 0, 8);
            o.privateStartingVcn = BitConverter.ToUInt64(buffer, 0);

            stream.Read(buffer, 0, 8);
            o.privateBaseFileReference = BitConverter.ToUInt64(buffer, 0);

            stream.Read(buffer3, 0, 2);
            o.privateAttributeId = BitConverter.ToUInt16(buffer3, 0);

            stream.Seek(checked((long)nameOffset - (stream.Position - start)), SeekOrigin.Current);

            if (nameLength > 0)
            {
                var nameBuffer = new byte[checked(nameLength * 2)];
                stream.Read(nameBuffer, 0, nameLength * 2);
                o.privateName = Encoding.Unicode.GetString(nameBuffer);
            }

            int padding = checked(8 - (int)stream.Position % 8);
            if (padding != 8)
                stream.Read(buffer, 0, padding);

            return o;
        }
    }
}
