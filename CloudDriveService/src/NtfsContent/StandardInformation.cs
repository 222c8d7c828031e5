namespace NtfsContent
{
    using System;
    using System.IO;

    internal sealed class StandardInformation
    {
        private DateTime privateFileCreation;

        public DateTime FileCreation
        {
            get
            {
                return this.privateFileCreation;
            }
        }

        private DateTime privateFileAltered;

        public DateTime FileAltered
        {
            get
            {
                return this.privateFileAltered;
            }
        }

        private DateTime privateMftChanged;

        public DateTime MftChanged
        {
            get
            {
                return this.privateMftChanged;
            }
        }

        private DateTime privateFileRead;

        public DateTime FileRead
        {
            get
            {
                return this.privateFileRead;
            }
        }

        private FileAttributeFlags privateDosFilePermissions;

        public FileAttributeFlags DosFilePermissions
        {
            get
            {
                return this.privateDosFilePermissions;
            }
        }

        private uint privateMaximumNumberOfVersions;

        public uint MaximumNumberOfVersions
        {
            get
            {
                return this.privateMaximumNumberOfVersions;
            }
        }

        private uint privateVersionNumber;

        public uint VersionNumber
        {
            get
            {
                return this.privateVersionNumber;
            }
        }

        private uint privateClassId;

        public uint ClassId
        {
            get
            {
                return this.privateClassId;
            }
        }

        private uint privateOwnerId;

        public uint OwnerId
        {
            get
            {
                return this.privateOwnerId;
            }
        }

        private uint privateSecurityId;

        public uint SecurityId
        {
            get
            {
                return this.privateSecurityId;
            }
        }

        private ulong privateQuotaCharged;

        public ulong QuotaCharged
        {
            get
            {
                return this.privateQuotaCharged;
            }
        }

        private ulong privateUpdateSequenceNumber;

        public ulong UpdateSequenceNumber
        {
            get
            {
                return this.privateUpdateSequenceNumber;
            }
        }

        private StandardInformation()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static StandardInformation Parse(Stream stream)
        {
            var o = new StandardInformation();

            var buffer = new byte[8];

            // 32 bit buffer
            var buffer2 = new byte[4];

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileCreation = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileAltered = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateMftChanged = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer, 0, 8);
            try
            {
                o.privateFileRead = System.DateTime.FromFileTimeUtc(BitConverter.ToInt64(buffer, 0));
            }
            catch (Exception ex)
            {
                // Ignore invalid time stamps.
            }

            stream.Read(buffer2, 0, 4);
            o.privateDosFilePermissions = (FileAttributeFlags)BitConverter.ToInt32(buffer2, 0);

            stream.Read(buffer2, 0, 4);
            o.privateMaximumNumberOfVersions = BitConverter.ToUInt32(buffer2, 0);

            stream.Read(buffer2, 0, 4);
            o.privateVersionNumber = BitConverter.ToUInt32(buffer2, 0);

            stream.Read(buffer2, 0, 4);
            o.privateClassId = BitConverter.ToUInt32(buffer2, 0);

            if (stream.Position != stream.Length)
            {
                stream.Read(buffer2, 0, 4);
                o.privateOwnerId = BitConverter.ToUInt32(buffer2, 0);

                stream.Read(buffer2, 0, 4);
                o.privateSecurityId = BitConverter.ToUInt32(buffer2, 0);

                stream.Read(buffer, 0, 8);
                o.privateQuotaCharged = BitConverter.ToUInt64(buffer, 0);

                stream.Read(buffer, 0, 8);
                o.privateUpdateSequenceNumber = BitConverter.ToUInt64(buffer, 0);
            }

            return o;
        }

        [Flags]
        public enum FileAttributeFlags : int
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
    }
}
