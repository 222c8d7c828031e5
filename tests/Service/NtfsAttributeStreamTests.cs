using System;
using System.IO;
using System.Linq;
using Api.Models;
using NtfsAttributes;
using NtfsNavigation;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public class NtfsAttributeStreamTests
    {
        const int ClusterSize = 16;

        // A volume of 8 clusters whose byte k holds k.
        static readonly byte[] Image = Enumerable.Range(0, 8 * ClusterSize).Select(i => (byte)i).ToArray();

        static MemoryStream Bytes(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            write(writer);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        static void Resident(BinaryWriter w, byte[] value)
        {
            w.Write(0x80u); w.Write(0x20u); w.Write((byte)0); w.Write((byte)0); w.Write((ushort)0x18);
            w.Write((ushort)0); w.Write((ushort)0); w.Write((uint)value.Length); w.Write((ushort)0x18); w.Write((ushort)0);
            w.Write(value); w.Write(new byte[8 - value.Length]);
        }

        // A non-resident $DATA record whose run list starts at 0x40 and whose record is 0x50 bytes.
        static void NonResident(BinaryWriter w, ulong lowestVcn, ulong realSize, params byte[] runs)
        {
            w.Write(0x80u); w.Write(0x50u); w.Write((byte)1); w.Write((byte)0); w.Write((ushort)0x40);
            w.Write((ushort)0); w.Write((ushort)1); w.Write(lowestVcn); w.Write(4UL); w.Write((ushort)0x40);
            w.Write(new byte[6]); w.Write(80UL); w.Write(realSize); w.Write(realSize);
            w.Write(runs); w.Write(new byte[16 - runs.Length]);
        }

        static byte[] ReadAll(Stream stream, int chunk)
        {
            var all = new MemoryStream();
            var buffer = new byte[chunk];
            int read;
            while ((read = stream.Read(buffer, 0, chunk)) > 0)
                all.Write(buffer, 0, read);
            return all.ToArray();
        }

        [Fact]
        public void ReadsResidentDataAndNonResidentDataThroughTheRunList()
        {
            // Runs: 2 clusters at LCN 5, 1 sparse cluster, 2 clusters at LCN 5 - 4 = 1; 70 bytes real.
            var records = Bytes(w => { Resident(w, new byte[] { 1, 2, 3, 4, 5 }); NonResident(w, 0, 70, 0x11, 2, 5, 0x01, 1, 0x11, 2, 0xFC, 0); w.Write(0xFFFFFFFFu); });
            var resident = MftAttribute.Parse(records);
            var data = MftAttribute.Parse(records);
            Assert.Equal(MftAttribute.AttributeTypeCode.End, MftAttribute.Parse(records).AttributeType);
            Assert.Equal(records.Length, records.Position);

            Assert.Equal(MftAttribute.AttributeTypeCode.Data, resident.AttributeType);
            Assert.Equal(0x20u, resident.TotalLength);
            var small = new MftAttribute.ResidentDataStream(resident);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, ReadAll(small, 3));
            small.Seek(-2, SeekOrigin.End);
            Assert.Equal(new byte[] { 4, 5 }, ReadAll(small, 8));

            Assert.Equal(70UL, data.RealSize);
            Assert.Equal(5L, data.VcnToLcn.LongLength);
            Assert.Equal(long.MinValue, data.VcnToLcn[2]);
            Assert.Equal(2L, data.VcnToLcn[4]);
            var expected = Image.Skip(5 * ClusterSize).Take(32).Concat(new byte[16]).Concat(Image.Skip(ClusterSize).Take(22)).ToArray();
            var stream = new MftAttribute.NonResidentDataStream(new ClusterReader(new MemoryStream(Image), ClusterSize), data);
            Assert.Equal(70L, stream.Length);
            Assert.Equal(expected, ReadAll(stream, 7));

            stream.Position = 30;
            var buffer = new byte[20];
            Assert.Equal(20, stream.Read(buffer, 0, 20));
            Assert.Equal(expected.Skip(30).Take(20), buffer);
        }

        [Fact]
        public void ConcatenatedStreamJoinsItsPartsAndCutsThemToTheRealLength()
        {
            var resident = MftAttribute.Parse(Bytes(w => Resident(w, new byte[] { 1, 2, 3 })));
            var parts = new Stream[] { new MftAttribute.ResidentDataStream(resident), new MemoryStream(), new MemoryStream(new byte[] { 4, 5, 6, 7 }), new MemoryStream(new byte[] { 8, 9, 10, 11, 12 }) };
            var joined = ConcatenatedStreams.Join(parts, 10);
            Assert.Equal(10L, joined.Length);
            Assert.Equal(Enumerable.Range(1, 10).Select(i => (byte)i), ReadAll(joined, 4));

            // Reading again after the parts were moved by other readers.
            parts[2].Position = 4;
            joined.Position = 2;
            var buffer = new byte[5];
            Assert.Equal(5, joined.Read(buffer, 0, 5));
            Assert.Equal(new byte[] { 3, 4, 5, 6, 7 }, buffer);
        }

        [Fact]
        public void AValueInTwoExtentsReadsWhole()
        {
            // 2 clusters at LCN 5 with the real size 40, then from VCN 2 on 1 cluster at LCN 1 with 0 at 0x30.
            var reader = new ClusterReader(new MemoryStream(Image), ClusterSize);
            var first = MftAttribute.Parse(Bytes(w => NonResident(w, 0, 40, 0x11, 2, 5, 0)));
            var second = MftAttribute.Parse(Bytes(w => NonResident(w, 2, 0, 0x11, 1, 1, 0)));
            var joined = ConcatenatedStreams.Join(new Stream[] { new MftAttribute.NonResidentDataStream(reader, first), new MftAttribute.NonResidentDataStream(reader, second) }, 40);
            Assert.Equal(Image.Skip(5 * ClusterSize).Take(32).Concat(Image.Skip(ClusterSize).Take(8)), ReadAll(joined, 7));
        }

        [Fact]
        public void AClusterOutsideTheVolumeFailsWithItsRun()
        {
            var data = MftAttribute.Parse(Bytes(w => NonResident(w, 0, 32, 0x11, 1, 2, 0x11, 1, 20, 0)));
            var stream = new MftAttribute.NonResidentDataStream(new ClusterReader(new MemoryStream(Image), ClusterSize), data);
            var buffer = new byte[32];
            Assert.Equal(16, stream.Read(buffer, 0, 16));
            var failure = Assert.Throws<AttributeReadException>(() => stream.Read(buffer, 0, 16));
            Assert.Equal(22L, failure.Lcn);
            Assert.Equal(1L, failure.Length);
            Assert.IsType<ClusterException>(failure.InnerException);
        }
    }
}
