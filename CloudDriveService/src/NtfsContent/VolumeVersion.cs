namespace NtfsContent
{
    using System;
    using System.Diagnostics;
    using System.IO;

    [DebuggerDisplay("Version {ToString()}")]
    internal sealed class VolumeVersion
    {
        private byte privateMajorVersion;

        public byte MajorVersion
        {
            get
            {
                return this.privateMajorVersion;
            }
        }

        private byte privateMinorVersion;

        public byte MinorVersion
        {
            get
            {
                return this.privateMinorVersion;
            }
        }

        private VolumeFlags privateFlags;

        public VolumeFlags Flags
        {
            get
            {
                return this.privateFlags;
            }
        }

        [Flags]
        public enum VolumeFlags : ushort
        {
            Dirty = 1,

            ResizeLogFile = 2,

            UpgradeOnMount = 4,

            MountedOnNt4 = 8,

            DeleteUsnUnderway = 16,

            RepairObjectIds = 32,

            ModifiedByChkdsk = 32768,
        }

        private VolumeVersion()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public static VolumeVersion Parse(Stream stream)
        {
            var o = new VolumeVersion();

            var buffer = new byte[2];

            stream.Seek(8, SeekOrigin.Current);
            o.privateMajorVersion = checked((byte)stream.ReadByte());
            o.privateMinorVersion = checked((byte)stream.ReadByte());

            stream.Read(buffer, 0, 2);
            o.privateFlags = (VolumeFlags)BitConverter.ToUInt16(buffer, 0);

            return o;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}", this.MajorVersion, this.MinorVersion);
        }
    }
}
