namespace NtfsLib.Mft.AttributeContent
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    [DebuggerDisplay("{FileName} - {FileNameNamespace}")]
    public sealed class FileName
    {
        private ulong privateParentFileReference;

        public ulong ParentFileReference
        {
            get
            {
                return this.privateParentFileReference;
            }
        }

        private DateTime privateFileCreationTime;

        public DateTime FileCreationTime
        {
            get
            {
                return this.privateFileCreationTime;
            }
        }

        private DateTime privateFileAlteredTime;

        public DateTime FileAlteredTime
        {
            get
            {
                return this.privateFileAlteredTime;
            }
        }

        private DateTime privateMftChangedTime;

        public DateTime MftChangedTime
        {
            get
            {
                return this.privateMftChangedTime;
            }
        }

        private DateTime privateFileReadTime;

        public DateTime FileReadTime
        {
            get
            {
                return this.privateFileReadTime;
            }
        }

        private ulong privateAllocatedFileSize;

        public ulong AllocatedFileSize
        {
            get
            {
                return this.privateAllocatedFileSize;
            }
        }

        private ulong privateRealFileSize;

        public ulong RealFileSize
        {
            get
            {
                return this.privateRealFileSize;
            }
        }

        private FileNameFlags privateFileFlag;

        public FileNameFlags FileFlag
        {
            get
            {
                return this.privateFileFlag;
            }
        }

        private uint privateReparseValue;

        public uint ReparseValue
        {
            get
            {
                return this.privateReparseValue;
            }
        }

        private byte privateFileNameLength;

        public byte FileNameLength
        {
            get
            {
                return this.privateFileNameLength;
            }
        }

        private FileNameKind privateFileNameNamespace;

        public FileNameKind FileNameNamespace
        {
            get
            {
                return this.privateFileNameNamespace;
            }
        }

        [Flags]
        public enum FileNameFlags : int
        {
            ReadOnly = 1,
            Hidden = 2,
            System = 4,
            Archive = 32,
            Device = 64,
            Normal = 128,
            Temporary = 256,
            SparseFile = 512,
            ReparsePoint = 1024,
            Compressed = 2048,
            Offline = 4096,
            NotContentIndexed = 8192,
            Encrypted = 16384,
        }

        public enum FileNameKind : byte
        {
            Posix = 0,
            Win32 = 1,
            Dos = 2,
            Win32AndDos = 3,
        }

        private string privateFileName;

        public string Name
        {
            get
            {
                return this.privateFileName;
            }
        }

        private FileName()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static FileName Parse(Stream stream)
        {
            var o = new FileName();

            var buffer = new byte[8];
            var buffer2 = new byte[4];
            var buffer3 = new byte[1];

            stream.Read(buffer, 0, 8);
            o.privateParentFileReference = BitConverter.ToUInt64(buffer, 0);

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileCreationTime = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileAlteredTime = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateMftChangedTime = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileReadTime = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            o.privateAllocatedFileSize = BitConverter.ToUInt64(buffer, 0);

            stream.Read(buffer, 0, 8);
            o.privateRealFileSize = BitConverter.ToUInt64(buffer, 0);

            stream.Read(buffer2, 0, 4);
            o.privateFileFlag = (FileNameFlags)BitConverter.ToInt32(buffer2, 0);

            stream.Read(buffer2, 0, 4);
            o.privateReparseValue = BitConverter.ToUInt32(buffer2, 0);

            stream.Read(buffer3, 0, 1);
            o.privateFileNameLength = buffer3[0];

            stream.Read(buffer3, 0, 1);
            o.privateFileNameNamespace = (FileNameKind)buffer3[0];

            // Due to the nature of FileName Unicode strings, we have to multiple by 2 to get the correct number.
            int oLength = o.privateFileNameLength * 2;

            var filenameBuffer = new byte[oLength];
            if (stream.Read(filenameBuffer, 0, oLength) != oLength)
                throw new System.Exception("Error parsing file name.");
            o.privateFileName = System.Text.Encoding.Unicode.GetString(filenameBuffer);

            return o;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
