namespace NtfsContent
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;

    [DebuggerDisplay("{ToString()}")]
    internal sealed class ReparsePoint
    {
        public enum ReparseTagKind : uint
        {
            None                = 0x00000000,
            ReservedOne         = 0x00000001,
            ReservedOneAlias    = ReservedOne,
            DriveExtender       = 0x80000005,
            SingleInstanceStore = 0x80000006,
            WimImage            = 0x80000007,
            Csv                 = 0x80000008,
            Dedup               = 0x80000009,
            Dfs                 = 0x8000000A,
            FilterManager       = 0x8000000B,
            DfsR                = 0x80000012,
            MountPoint          = 0xA0000003,
            SymbolicLink        = 0xA000000C,
            AppExecLink         = 0xA0000010,
            Hsm                 = 0xC0000004,
            Maximum             = 0xF000FFFF,
        }

        public static readonly int MaximumReparseDataSize = 16384;// 16k

        private ReparseTagKind privateReparseTag;

        public ReparseTagKind ReparseTag
        {
            get
            {
                return this.privateReparseTag;
            }
        }

        private SymbolicLinkData privateSymbolicLinkReparse;

        public SymbolicLinkData SymbolicLinkReparse
        {
            get
            {
                return this.privateSymbolicLinkReparse;
            }
        }

        private MountPointData privateMountPointReparse;

        public MountPointData MountPointReparse
        {
            get
            {
                return this.privateMountPointReparse;
            }
        }

        private GenericReparseData privateGenericReparse;

        public GenericReparseData GenericReparse
        {
            get
            {
                return this.privateGenericReparse;
            }
        }

        private GuidReparseData privateGuidReparse;

        public GuidReparseData GuidReparse
        {
            get
            {
                return this.privateGuidReparse;
            }
        }

        private bool privateIsMicrosoft;

        public bool IsMicrosoft
        {
            get
            {
                return this.privateIsMicrosoft;
            }
        }

        private bool privateIsNameSurrogate;

        public bool IsNameSurrogate
        {
            get
            {
                return this.privateIsNameSurrogate;
            }
        }

        private bool privateIsHighLatency;

        public bool IsHighLatency
        {
            get
            {
                return this.privateIsHighLatency;
            }
        }

        public static bool IsMicrosoftTag (uint tag)
        {
            return (tag & 0x80000000) != 0;
        }

        public static bool IsValidTag(uint tag)
        {
            return ((tag & 0x0FFF0000) == 0) && tag > 1u;
        }

        private ReparsePoint()
        {
            if (!BitConverter.IsLittleEndian)
                throw new InvalidOperationException("BitConverter is not little endian.");
        }

        public sealed class SymbolicLinkData
        {
            public string substituteName;

            public string printName;

            public uint flags;
        }

        public sealed class MountPointData
        {
            public string substituteName;

            public string printName;
        }

        public sealed class GenericReparseData
        {
            public byte[] data;
        }

        public sealed class GuidReparseData
        {
            public Guid ReparseGuid;

            public byte[] data;
        }

        public static ReparsePoint Parse(Stream stream)
        {
            // Reparse Point
            var o = new ReparsePoint();

            var buffer = new byte[4];
            var buffer2 = new byte[2];

            if (stream.Length < 4)
                // Invalid. Just return blank data buffer.
                return o;

            stream.Read(buffer, 0, 4);
            o.privateReparseTag = (ReparseTagKind)BitConverter.ToUInt32(buffer, 0);
            o.privateIsMicrosoft     = ((uint)o.privateReparseTag & 0x80000000u) != 0;
            o.privateIsHighLatency   = ((uint)o.privateReparseTag & 0x40000000u) != 0;
            o.privateIsNameSurrogate = ((uint)o.privateReparseTag & 0x20000000u) != 0;

            stream.Read(buffer2, 0, 2);

            ushort dataBufferLength = BitConverter.ToUInt16(buffer2, 0);

            // The Microsoft reparse tag with the value 80000000h is used for integrated products from Microsoft.

            if (!IsMicrosoftTag((uint)o.privateReparseTag))
            {
                // Non-Microsoft tags carry a GUID ahead of the data.
                dataBufferLength = checked((ushort)unchecked(dataBufferLength + 16));
            }

            // reserved
            stream.Seek(2, SeekOrigin.Current);

            if (checked(stream.Length - stream.Position) < dataBufferLength)
            {
                Trace.TraceWarning("Cannot parse $REPARSE_POINT, not enough data. Expecting {0}, got {1}.",
                    new object[]
                    {
                        dataBufferLength,
                        checked(stream.Length - stream.Position)
                    });
                return o;
            }

            if (IsMicrosoftTag((uint)o.privateReparseTag))
            {
                switch (o.privateReparseTag)
                {
                    case ReparseTagKind.MountPoint:
                    case ReparseTagKind.SymbolicLink:
                        {
                            stream.Read(buffer2, 0, 2);
                            var substituteNameOffset = BitConverter.ToUInt16(buffer2, 0);

                            stream.Read(buffer2, 0, 2);
                            var substituteNameLength = BitConverter.ToUInt16(buffer2, 0);

                            stream.Read(buffer2, 0, 2);
                            var printNameOffset = BitConverter.ToUInt16(buffer2, 0);

                            stream.Read(buffer2, 0, 2);
                            var printNameLength = BitConverter.ToUInt16(buffer2, 0);

                            uint flags = 0;
                            if (o.privateReparseTag == ReparseTagKind.SymbolicLink)
                            {
                                stream.Read(buffer, 0, 4);
                                flags = BitConverter.ToUInt32(buffer, 0);
                            }

                            var offset = stream.Position;

                            stream.Seek(offset + substituteNameOffset, SeekOrigin.Begin);

                            var buffer3 = new byte[substituteNameLength];
                            stream.Read(buffer3, 0, buffer3.Length);
                            var SubstituteName = Encoding.Unicode.GetString(buffer3);

                            stream.Seek(offset + printNameOffset, SeekOrigin.Begin);

                            buffer3 = new byte[printNameLength];
                            stream.Read(buffer3, 0, buffer3.Length);
                            var PrintName = Encoding.Unicode.GetString(buffer3);

                            if (o.privateReparseTag == ReparseTagKind.SymbolicLink)
                            {
                                var src = new SymbolicLinkData();
                                src.flags = flags;
                                src.substituteName = SubstituteName;
                                src.printName = PrintName;
                                o.privateSymbolicLinkReparse = src;
                            }
                            else
                            {
                                var src = new MountPointData();
                                src.substituteName = SubstituteName;
                                src.printName = PrintName;
                                o.privateMountPointReparse = src;
                            }
                        }
                        break;

                    default:
                        {
                            o.privateGenericReparse = new GenericReparseData();
                            var buffer3 = new byte[checked((int)(stream.Length - stream.Position))];
                            stream.Read(buffer3, 0, buffer3.Length);
                            o.privateGenericReparse.data = buffer3;
                        }
                        break;
                }
            }
            else
            {
                o.privateGuidReparse = new GuidReparseData();
                var guidBuffer = new byte[16];
                stream.Read(guidBuffer, 0, 16);
                o.privateGuidReparse.ReparseGuid = new Guid(guidBuffer);

                var buffer3 = new byte[checked((int)(stream.Length - stream.Position))];
                stream.Read(buffer3, 0, buffer3.Length);
                o.privateGuidReparse.data = buffer3;
            }

            return o;
        }

        public override string ToString()
        {
            string toString;
            if (this.privateSymbolicLinkReparse != null)
            {
                toString = string.Format("[SYMLINK REPARSE] {0} ({1}) 0x{2:X1}",
                             SymbolicLinkReparse.substituteName, SymbolicLinkReparse.printName, SymbolicLinkReparse.flags);
            }
            else if (this.privateMountPointReparse != null)
            {
                toString = string.Format("[MOUNT POINT REPARSE] {0} ({1})",
                                    MountPointReparse.substituteName, MountPointReparse.printName);
            }
            else if (GenericReparse != null)
            {
                toString = string.Format("[GENERIC REPARSE] {0:#,0} bytes", GenericReparse.data.Length);
            }
            else if (GuidReparse != null)
            {
                toString = string.Format("[GUID REPARSE] {0} {1:#,0} bytes", GuidReparse.ReparseGuid, GuidReparse.data.Length);
            }
            else
            {
                toString = "[UNRECOGNIZED REPARSE]";
            }
            return toString;
        }
    }
}
