using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using NtfsContent;
using NtfsLib.Mft.AttributeContent;
using NtfsLib.Mft.UpCase;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public class NtfsContentTests
    {
        static readonly DateTime Created = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);

        static MemoryStream Bytes(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream, Encoding.Unicode);
            write(writer);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        static void Times(BinaryWriter w)
        {
            for (int i = 0; i < 4; i++)
                w.Write(Created.AddDays(i).ToFileTimeUtc());
        }

        [Fact]
        public void StandardInformationReadsTimesFlagsAndTheNtfs3Fields()
        {
            var full = StandardInformation.Parse(Bytes(w =>
            {
                Times(w);
                w.Write(0x20 | 0x2); w.Write(1u); w.Write(2u); w.Write(3u);
                w.Write(4u); w.Write(5u); w.Write(6UL); w.Write(7UL);
            }));
            Assert.Equal(Created, full.FileCreation);
            Assert.Equal(Created.AddDays(3), full.FileRead);
            Assert.Equal(StandardInformation.FileAttributeFlags.Archive | StandardInformation.FileAttributeFlags.Hidden, full.DosFilePermissions);
            Assert.Equal(3u, full.ClassId);
            Assert.Equal(5u, full.SecurityId);
            Assert.Equal(7UL, full.UpdateSequenceNumber);

            // An NTFS 1.2 attribute ends after the class id.
            var old = StandardInformation.Parse(Bytes(w => { Times(w); w.Write(0); w.Write(0u); w.Write(0u); w.Write(9u); }));
            Assert.Equal(9u, old.ClassId);
            Assert.Equal(0u, old.OwnerId);
        }

        [Fact]
        public void FileNameReadsTheNameAndFailsWhenTheStreamEndsEarly()
        {
            Action<BinaryWriter> header = w =>
            {
                w.Write(0x0005000000000123UL);
                Times(w);
                w.Write(4096UL); w.Write(1234UL); w.Write(0x20); w.Write(0u);
                w.Write((byte)8); w.Write((byte)FileName.FileNameKind.Win32);
            };
            var name = FileName.Parse(Bytes(w => { header(w); w.Write("file.txt".ToCharArray()); }));
            Assert.Equal("file.txt", name.Name);
            Assert.Equal(0x0005000000000123UL, name.ParentFileReference);
            Assert.Equal(1234UL, name.RealFileSize);
            Assert.Equal(Created.AddDays(1), name.FileAlteredTime);
            Assert.Equal(FileName.FileNameKind.Win32, name.FileNameNamespace);

            Assert.Throws<Exception>(() => FileName.Parse(Bytes(w => { header(w); w.Write("file".ToCharArray()); })));
        }

        [Fact]
        public void VolumeNameAndVersion()
        {
            Assert.Equal("Data", VolumeName.Parse(Bytes(w => w.Write("Data".ToCharArray()))).Name);

            var version = VolumeVersion.Parse(Bytes(w => { w.Write(0UL); w.Write((byte)3); w.Write((byte)1); w.Write((ushort)0x8001); }));
            Assert.Equal("3.1", version.ToString());
            Assert.Equal(VolumeVersion.VolumeFlags.Dirty | VolumeVersion.VolumeFlags.ModifiedByChkdsk, version.Flags);
        }

        static MemoryStream Reparse(uint tag, byte[] data, Guid? guid = null) => Bytes(w =>
        {
            w.Write(tag); w.Write((ushort)data.Length); w.Write((ushort)0);
            if (guid.HasValue) w.Write(guid.Value.ToByteArray());
            w.Write(data);
        });

        static byte[] LinkData(string substitute, string print, uint? flags) => Bytes(w =>
        {
            int sub = substitute.Length * 2, pr = print.Length * 2;
            w.Write((ushort)0); w.Write((ushort)sub); w.Write((ushort)sub); w.Write((ushort)pr);
            if (flags.HasValue) w.Write(flags.Value);
            w.Write(substitute.ToCharArray()); w.Write(print.ToCharArray());
        }).ToArray();

        [Fact]
        public void ReparsePointReadsEachKind()
        {
            var link = ReparsePoint.Parse(Reparse(0xA000000C, LinkData(@"\??\C:\target", @"C:\target", 1)));
            Assert.Equal(ReparsePoint.ReparseTagKind.SymbolicLink, link.ReparseTag);
            Assert.True(link.IsMicrosoft && link.IsNameSurrogate && !link.IsHighLatency);
            Assert.Equal(@"\??\C:\target", link.SymbolicLinkReparse.substituteName);
            Assert.Equal(@"C:\target", link.SymbolicLinkReparse.printName);
            Assert.Equal(1u, link.SymbolicLinkReparse.flags);

            var mount = ReparsePoint.Parse(Reparse(0xA0000003, LinkData(@"\??\Volume{1}\", "", null)));
            Assert.Equal(@"\??\Volume{1}\", mount.MountPointReparse.substituteName);
            Assert.Equal("[MOUNT POINT REPARSE] \\??\\Volume{1}\\ ()", mount.ToString());

            var generic = ReparsePoint.Parse(Reparse(0x8000000A, new byte[] { 1, 2, 3 }));
            Assert.Equal(new byte[] { 1, 2, 3 }, generic.GenericReparse.data);
            Assert.Equal("[GENERIC REPARSE] 3 bytes", generic.ToString());
        }

        [Fact]
        public void ReparsePointOfAnUnknownTagKeepsItsGuidAndData()
        {
            var guid = Guid.NewGuid();
            var point = ReparsePoint.Parse(Reparse(0x00001234, new byte[] { 9, 8 }, guid));
            Assert.False(point.IsMicrosoft);
            Assert.Equal(guid, point.GuidReparse.ReparseGuid);
            Assert.Equal(new byte[] { 9, 8 }, point.GuidReparse.data);
            Assert.True(ReparsePoint.IsValidTag(0x00001234));
            Assert.False(ReparsePoint.IsValidTag(0x00010000));
            Assert.False(ReparsePoint.IsMicrosoftTag(0x00001234));
        }

        [Fact]
        public void ReparsePointWithTooLittleDataKeepsOnlyItsTag()
        {
            var stream = Bytes(w => { w.Write(0xA000000Cu); w.Write((ushort)100); w.Write((ushort)0); w.Write(0); });
            var point = ReparsePoint.Parse(stream);
            Assert.Equal(ReparsePoint.ReparseTagKind.SymbolicLink, point.ReparseTag);
            Assert.Null(point.SymbolicLinkReparse);
            Assert.Equal("[UNRECOGNIZED REPARSE]", point.ToString());
        }

        [Fact]
        public void UpCaseTableMapsEachCharacterToItsUpperCase()
        {
            var table = UpCaseTable.Load(Bytes(w => { foreach (var c in "ABC") w.Write((ushort)c); }));
            var map = (Dictionary<char, char>)typeof(UpCaseTable)
                .GetField("privateUpCaseDictionary", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(table);
            Assert.Equal(new Dictionary<char, char> { { '\0', 'A' }, { '\u0001', 'B' }, { '\u0002', 'C' } }, map);
        }
    }
}
