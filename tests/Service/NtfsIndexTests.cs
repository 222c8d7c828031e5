using System;
using System.IO;
using System.Text;
using NtfsAttributes;
using NtfsContent;
using NtfsLib.Mft.AttributeList;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public class NtfsIndexTests
    {
        static MemoryStream Bytes(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream, Encoding.Unicode);
            write(writer);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        // An index entry whose key is the $FILE_NAME of name (76 bytes for 5 characters), padded to
        // 8 bytes, with the child node's VCN at its end when subNode is given.
        static void Entry(BinaryWriter w, ulong reference, string name, ulong? subNode = null, bool last = false)
        {
            int keyLength = name == null ? 0 : 66 + name.Length * 2;
            int length = (16 + keyLength + 7) / 8 * 8 + (subNode.HasValue ? 8 : 0);
            w.Write(reference); w.Write((ushort)length); w.Write((ushort)keyLength);
            w.Write((ushort)((subNode.HasValue ? 1 : 0) | (last ? 2 : 0))); w.Write((ushort)0);
            if (name != null)
            {
                w.Write(5UL); w.Write(new byte[32]); w.Write(0UL); w.Write(100UL); w.Write(0x20); w.Write(0u);
                w.Write((byte)name.Length); w.Write((byte)1); w.Write(name.ToCharArray());
            }
            w.Write(new byte[(16 + keyLength + 7) / 8 * 8 - 16 - keyLength]);
            if (subNode.HasValue)
                w.Write(subNode.Value);
        }

        [Fact]
        public void AttributeListEntriesReadOneAfterTheOther()
        {
            var list = Bytes(w =>
            {
                w.Write(0xA0u); w.Write((ushort)40); w.Write((byte)4); w.Write((byte)0x1A); w.Write(7UL);
                w.Write(0x0001000000000020UL); w.Write((ushort)3); w.Write("$I30".ToCharArray()); w.Write(new byte[6]);
                w.Write(0x10u); w.Write((ushort)32); w.Write((byte)0); w.Write((byte)0x1A); w.Write(0UL);
                w.Write(0x0001000000000020UL); w.Write((ushort)0); w.Write(new byte[6]);
            });
            var first = AttributeListEntry.Parse(list);
            Assert.Equal(MftAttribute.AttributeTypeCode.IndexAllocation, first.AttributeType);
            Assert.Equal("$I30", first.Name);
            Assert.Equal(7UL, first.StartingVcn);
            Assert.Equal(0x0001000000000020UL, first.BaseFileReference);
            Assert.Equal((ushort)3, first.AttributeId);
            Assert.Equal(40L, list.Position);

            var second = AttributeListEntry.Parse(list);
            Assert.Equal(MftAttribute.AttributeTypeCode.StandardInformation, second.AttributeType);
            Assert.Null(second.Name);
            Assert.Equal(72L, list.Position);
        }

        [Fact]
        public void IndexRootFindsItsEntriesAtTheHeadersOffset()
        {
            // The entries start 0x18 bytes after the node header, past 8 bytes of filler.
            var root = IndexRoot.Parse("folder", Bytes(w =>
            {
                w.Write(0x30u); w.Write(1u); w.Write(4096u); w.Write((byte)1); w.Write(new byte[3]);
                w.Write(0x18u); w.Write(0x18u + 104 + 24); w.Write(0x18u + 104 + 24); w.Write(1); w.Write(new byte[8] { 9, 9, 9, 9, 9, 9, 9, 9 });
                Entry(w, 0x0002000000000040UL, "a.txt", 4);
                Entry(w, 0, null, 6, true);
            }));
            Assert.Equal(0x30u, root.AttributeType);
            Assert.Equal(4096u, root.IndexAllocationEntryLength);
            Assert.Equal(0x18u, root.IndexHeader.IndexEntryOffset);
            Assert.True(root.IndexHeader.HasChildren);
            Assert.Equal(2, root.IndexEntries.Length);
            Assert.Equal("a.txt", root.IndexEntries[0].FileName.Name);
            Assert.Equal(0x0002000000000040UL, root.IndexEntries[0].FileReference);
            Assert.Equal(4UL, root.IndexEntries[0].SubNodeVcn);
            Assert.Equal(6UL, root.IndexEntries[1].SubNodeVcn);
        }

        // An INDX record at vcn whose first entry starts at 424, so that its name spans the end of
        // the first sector; the update sequence (number 7) is applied as NTFS writes it.
        static byte[] IndexRecord(ulong vcn, string name)
        {
            var record = new byte[4096];
            var body = Bytes(w =>
            {
                w.Write(Encoding.ASCII.GetBytes("INDX")); w.Write((ushort)0x28); w.Write((ushort)9); w.Write(0UL); w.Write(vcn);
                w.Write(400u); w.Write(400u + 96 + 16); w.Write(4096u - 0x18); w.Write(0);
            }).ToArray();
            body.CopyTo(record, 0);
            var entries = Bytes(w => { Entry(w, 0x30UL, name); Entry(w, 0, null, null, true); }).ToArray();
            entries.CopyTo(record, 424);
            for (int i = 1; i <= 8; i++)
            {
                Array.Copy(record, i * 512 - 2, record, 0x28 + 2 * i, 2);
                record[i * 512 - 2] = 7;
                record[i * 512 - 1] = 0;
            }
            record[0x28] = 7;
            return record;
        }

        [Fact]
        public void IndexRecordSetKeepsTheRecordsInUseByVcn()
        {
            var blocks = new MemoryStream();
            blocks.Write(IndexRecord(0, "b.txt"), 0, 4096);
            blocks.Write(new byte[4096], 0, 4096);
            blocks.Write(IndexRecord(2, "c.txt"), 0, 4096);
            blocks.Position = 0;
            var set = IndexRecordSet.Load("folder", blocks);

            Assert.Equal(3, set.IndexRecords.Length);
            Assert.Null(set.IndexRecords[1]);
            IndexBlock block = null;
            Assert.True(set.TryGetRecord(2, ref block));
            Assert.Equal(2UL, block.Vcn);
            Assert.Equal("c.txt", block.IndexEntries[0].FileName.Name);
            Assert.Equal(0x30UL, block.IndexEntries[0].FileReference);
            Assert.Equal(2, block.IndexEntries.Length);
            Assert.False(set.TryGetRecord(1, ref block));

            // A sector whose last bytes do not hold the update sequence number was torn in writing.
            var torn = IndexRecord(0, "b.txt");
            torn[1023] = 1;
            Assert.Throws<InvalidDataException>(() => IndexRecordSet.Load("folder", new MemoryStream(torn)));
        }
    }
}
