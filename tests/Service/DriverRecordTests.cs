using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CloudDriveService.Cloud.Driver;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public sealed class DriverRecordTests : UnmanagedMemoryTests
    {
        public DriverRecordTests() : base(0xCD) { }

        T RoundTrip<T>(T record) where T : struct, INativeWritable, INativeReadable
        {
            IntPtr memory = Alloc(record.GetSize());
            record.Write(memory);
            var back = new T();
            back.Read(memory);
            return back;
        }

        [Fact]
        public void FixedRecordsReadBackWhatTheyWrite()
        {
            var flags = new NativeTypes.FlagBlock { Timestamp = 1234567890123, IsHidden = true, IsDeleted = true };
            Assert.Equal(16, flags.GetSize());
            Assert.Equal(flags, RoundTrip(flags));
            var info = new NativeTypes.ResourceInfo { Id = 1, ParentId = 2, Size = 3, Quota = 4, IsFolder = true, Attributes = 5, Revision = 6, ModifiedTicks = 7 };
            Assert.Equal(info, RoundTrip(info));
            Assert.Equal(-5, RoundTrip(new NativeTypes.CounterRecord { Value = -5 }).Value);
            var range = new NativeTypes.USER_RANGE { Start = 10, End = 20 };
            Assert.Equal(range, RoundTrip(range));

            // A range set is a 4-byte total, an 8-byte count and the ranges: 4 + 8 + 2 * 16 bytes.
            var set = new NativeTypes.RangeSet { Total = 9, Ranges = new[] { range, new NativeTypes.USER_RANGE { Start = 30, End = 40 } } };
            Assert.Equal(44, set.GetSize());
            var setBack = RoundTrip(set);
            Assert.Equal(9u, setBack.Total);
            Assert.Equal(set.Ranges, setBack.Ranges);
            Assert.Empty(RoundTrip(new NativeTypes.RangeSet { Total = 1 }).Ranges);
            Assert.Equal(new[] { range }, NativeTypes.RangeSet.FromRange(3, range).Ranges);
        }

        static void SetField(object record, string name, object value)
        {
            record.GetType().GetField(name).SetValue(record, value);
        }

        // Lays out a part record at memory followed by its strings, the blobs counted from the
        // record's start; returns the bytes used.
        static int PartRecord(IntPtr memory, string path, string name, string description, ulong size, bool hidden)
        {
            Type type = typeof(NativeTypes).GetNestedType("PartRecord", BindingFlags.NonPublic);
            object record = Activator.CreateInstance(type);
            int at = Marshal.SizeOf(type);
            foreach (var text in new[] { ("Path", path), ("Name", name), ("Description", description), ("Checksum", "") })
            {
                byte[] bytes = Encoding.Unicode.GetBytes(text.Item2);
                Marshal.Copy(bytes, 0, memory + at, bytes.Length);
                SetField(record, text.Item1, new NativeTypes.StringBlob { Offset = (ulong)at, Length = (ulong)bytes.Length });
                at += bytes.Length;
            }
            SetField(record, "Size", size);
            SetField(record, "IsHidden", hidden);
            SetField(record, "DriveId", Guid.Parse("11111111-2222-3333-4444-555555555555"));
            Marshal.StructureToPtr(record, memory, false);
            return at;
        }

        [Fact]
        public void ListRecordsReadFromTheDriversLayout()
        {
            // An item list: an 8-byte count, then each item after its 8-byte size.
            IntPtr list = Alloc(1024);
            Marshal.WriteInt64(list, 2);
            int first = PartRecord(list + 16, @"\Drive\Docs", "Docs", "my documents", 4096, false);
            Marshal.WriteInt64(list, 8, first);
            int second = PartRecord(list + 16 + first + 8, @"\Drive\Music", "Music", "", 8192, true);
            Marshal.WriteInt64(list, 16 + first, second);
            var items = new NativeTypes.ItemList<NativeTypes.USER_CLOUD_PART>();
            items.Read(list);
            var parts = items.Items.ToArray();

            Assert.Equal(2, parts.Length);
            Assert.Equal("Docs", parts[0].Name);
            Assert.Equal(@"\Drive\Docs", parts[0].Path);
            Assert.Equal("my documents", parts[0].Description);
            Assert.Equal(4096UL, parts[0].Size);
            Assert.Equal(Guid.Parse("11111111-2222-3333-4444-555555555555"), parts[0].DriveId);
            Assert.Equal("Music", parts[1].Name);
            Assert.Equal(@"\Drive\Music", parts[1].Path);
            Assert.True(parts[1].IsHidden);

            // A range list: an 8-byte count, then the ranges with no prefixes.
            IntPtr ranges = Alloc(8 + 3 * 16);
            Marshal.WriteInt64(ranges, 3);
            for (int i = 0; i < 3; i++)
            {
                Marshal.WriteInt64(ranges, 8 + 16 * i, 100 * i);
                Marshal.WriteInt64(ranges, 16 + 16 * i, 100 * i + 50);
            }
            var rangeList = new NativeTypes.RangeList();
            rangeList.Read(ranges);
            Assert.Equal(3L, rangeList.Count);
            Assert.Equal(new ulong[] { 0, 100, 200 }, rangeList.Ranges.Select(r => r.Start));
            Assert.Equal(250UL, rangeList.Ranges.Last().End);
        }

        [Fact]
        public void PayloadsWriteTheirBytesAfterTheirHeaderAndFlagsTheirOwnSize()
        {
            IntPtr text = Alloc(new NativeTypes.StringPayload { Text = "hi" }.GetSize());
            new NativeTypes.StringPayload { Text = "hi" }.Write(text);
            var blob = Marshal.PtrToStructure<NativeTypes.StringBlob>(text);
            Assert.Equal(16UL, blob.Offset);
            Assert.Equal("hi", blob.ToString(text));

            var payload = new NativeTypes.BinaryPayload { Id = Guid.NewGuid(), Data = new byte[] { 1, 2, 3 } };
            Assert.Equal(35, payload.GetSize());
            IntPtr binary = Alloc(payload.GetSize());
            payload.Write(binary);
            Assert.Equal(payload.Id, Marshal.PtrToStructure<Guid>(binary));
            Assert.Equal(payload.Data, Marshal.PtrToStructure<NativeTypes.StringBlob>(binary + 16).ReadBytes(binary));

            // Three one-byte flags: the buffer the caller sizes with GetSize is three bytes.
            var triple = new NativeTypes.FlagTriple { IsEnabled = true, IsLocked = true };
            Assert.Equal(3, triple.GetSize());
            IntPtr flags = Alloc(triple.GetSize());
            triple.Write(flags);
            Assert.Equal(new byte[] { 1, 0, 1 }, Enumerable.Range(0, 3).Select(i => Marshal.ReadByte(flags, i)));
        }
    }
}
