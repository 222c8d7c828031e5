using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using CoveNativeSafe.winbase;
using CoveNativeSafe.winioctl;
using DrivePoolService.Pool.CoveFsDriver;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public sealed class CoveFsRecordTests : UnmanagedMemoryTests
    {
        public CoveFsRecordTests() : base(0) { }

        T RoundTrip<T>(T record) where T : struct, INativeWritable, INativeReadable
        {
            IntPtr memory = Alloc(((INativeWritable)record).GetSize());
            record.Write(memory);
            var back = new T();
            back.Read(memory);
            return back;
        }

        // Writes text at memory + at and returns its descriptor, its offset counted from memory + from.
        static NativeTypes.NativeString Text(IntPtr memory, ref int at, string text, int from = 0)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            Marshal.Copy(bytes, 0, memory + at, bytes.Length);
            var descriptor = new NativeTypes.NativeString { Offset = (uint)(at - from), Length = (uint)bytes.Length };
            at += bytes.Length;
            return descriptor;
        }

        // A private record of NativeTypes with the given fields set; inline arrays get their full length.
        static object Record(string name, params object[] fields)
        {
            Type type = typeof(NativeTypes).GetNestedType(name, BindingFlags.NonPublic | BindingFlags.Public);
            object record = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields().Where(f => f.FieldType.IsArray))
                field.SetValue(record, Array.CreateInstance(field.FieldType.GetElementType(), field.GetCustomAttribute<MarshalAsAttribute>().SizeConst));
            for (int i = 0; i < fields.Length; i += 2)
                type.GetField((string)fields[i]).SetValue(record, fields[i + 1]);
            return record;
        }

        static int SizeOf(string name) => Marshal.SizeOf(typeof(NativeTypes).GetNestedType(name, BindingFlags.NonPublic | BindingFlags.Public));

        static int OffsetOf(string name, string field) => (int)Marshal.OffsetOf(typeof(NativeTypes).GetNestedType(name, BindingFlags.NonPublic | BindingFlags.Public), field);

        [Fact]
        public void StatisticsReadBackWhatTheyWrite()
        {
            var volume = new NativeTypes.VolumeStatistics { IsMounted = true, IsDirty = true, ReadOps = 7, CloseOps = 9, Errors = -1, IsBackup = true };
            Assert.Equal(volume, RoundTrip(volume));
            var cluster = new NativeTypes.ClusterStatistics { IsFull = true, Count = 12, IsRetired = true };
            Assert.Equal(cluster, RoundTrip(cluster));
            var pool = new NativeTypes.PoolStatistics { Size = (uint)Marshal.SizeOf(typeof(NativeTypes.PoolStatistics)), Counter01 = 1, Counter22 = 22 };
            Assert.Equal(pool, RoundTrip(pool));

            // The driver stamps its own size: another layout is refused.
            pool.Size = 8;
            Assert.Throws<ArgumentException>(() => RoundTrip(pool));
        }

        [Fact]
        public void ListsWithAnInlineFirstRecordReadEachRecordAndItsStrings()
        {
            // Pool parts: the records start at the header's inline slot; strings count from the buffer's start.
            int partSize = SizeOf("PoolPartRecord"), start = OffsetOf("PoolPartsHeader", "PoolParts");
            IntPtr parts = Alloc(4096);
            Marshal.StructureToPtr(Record("PoolPartsHeader", "Size", (uint)partSize, "Count", 2u), parts, false);
            int at = start + 2 * partSize;
            var extents = new NativeTypes.ExtentList { Count = 1, Items = new long[10], Total = 5 };
            Marshal.StructureToPtr(Record("PoolPartRecord", "Handle", WIN32_ERROR.ERROR_ACCESS_DENIED, "Size", 100UL, "Extents", extents,
                "RootPath", Text(parts, ref at, @"D:\"), "FullPath", Text(parts, ref at, @"D:\PoolPart.abc\"), "HasAlias", true, "Alias", Text(parts, ref at, "first")), parts + start, false);
            Marshal.StructureToPtr(Record("PoolPartRecord", "Index", 2, "Extents", extents, "Alias", Text(parts, ref at, "stale")), parts + start + partSize, false);
            var collection = new NativeTypes.PoolPartCollection();
            collection.Read(parts);
            var read = collection.Parts.ToArray();
            Assert.Equal(2, read.Length);
            Assert.Equal(WIN32_ERROR.ERROR_ACCESS_DENIED, read[0].Handle);
            Assert.Equal(100UL, read[0].Size);
            Assert.Equal(5L, read[0].Extents.Total);
            Assert.Equal("first", read[0].Alias);
            Assert.Equal("ABC", read[0].GetExtension());
            Assert.Equal(2, read[1].Index);
            Assert.Null(read[1].Alias);
            Assert.Null(read[1].FullPath);

            // File infos.
            int infoSize = SizeOf("FileInfoRecord");
            start = OffsetOf("FileInfoListHeader", "Items");
            IntPtr infos = Alloc(4096);
            var id = Guid.NewGuid();
            Marshal.StructureToPtr(Record("FileInfoListHeader", "Size", (uint)infoSize, "Count", 2u, "Id", id, "Total", 7u, "HasMore", true), infos, false);
            at = start + 2 * infoSize;
            Marshal.StructureToPtr(Record("FileInfoRecord", "IsDirectory", true, "Name", Text(infos, ref at, "folder")), infos + start, false);
            Marshal.StructureToPtr(Record("FileInfoRecord", "IsLink", true, "Name", Text(infos, ref at, "link")), infos + start + infoSize, false);
            var fileInfos = new NativeTypes.FileInfoList();
            fileInfos.Read(infos);
            Assert.Equal(id, fileInfos.Id);
            Assert.Equal(7u, fileInfos.Total);
            Assert.True(fileInfos.HasMore);
            Assert.Equal(new[] { "folder", "link" }, fileInfos.Items.Select(i => i.Name));
            Assert.True(fileInfos.Items.First().IsDirectory && fileInfos.Items.Last().IsLink);

            // Found files.
            int findSize = SizeOf("FindFileRecord");
            start = OffsetOf("FindFileListHeader", "Files");
            IntPtr finds = Alloc(4096);
            Marshal.StructureToPtr(Record("FindFileListHeader", "Size", (uint)findSize, "Count", 1u, "IsComplete", true), finds, false);
            at = start + findSize;
            Marshal.StructureToPtr(new NativeTypes.FindFileRecord { Name = Text(finds, ref at, "a.txt"), Attributes = FILE_ATTRIBUTE_FLAGS.FILE_ATTRIBUTE_ARCHIVE, Size = 42 }, finds + start, false);
            var found = new NativeTypes.FindFileList();
            found.Read(finds);
            Assert.True(found.IsComplete);
            var file = found.Files.Single();
            Assert.Equal("a.txt", file.Name);
            Assert.Equal(FILE_ATTRIBUTE_FLAGS.FILE_ATTRIBUTE_ARCHIVE, file.Attributes);
            Assert.Equal(42UL, file.Size);

            // A record size other than the reader's layout is refused.
            Marshal.WriteInt32(finds, 0, findSize + 8);
            Assert.Throws<ArgumentException>(() => found.Read(finds));
        }

        [Fact]
        public void ListsWithAStringAreaReadEachEntry()
        {
            // Containers: parents back to back, each followed by its children; strings in the area at Offset.
            IntPtr containers = Alloc(4096);
            int area = 1024, at = area, parent = SizeOf("ParentEntryHeader"), child = SizeOf("ChildEntryHeader");
            Marshal.StructureToPtr(new NativeTypes.ContainerListHeader { Count = 2, Offset = (ulong)area }, containers, false);
            int offset = SizeOf("ContainerListHeader");
            Marshal.StructureToPtr(new NativeTypes.ParentEntryHeader { Path = Text(containers, ref at, @"D:\Pool", area), IsActive = true, Size = 50, Count = 2 }, containers + offset, false);
            Marshal.StructureToPtr(new NativeTypes.ChildEntryHeader { Path = Text(containers, ref at, "one", area) }, containers + offset + parent, false);
            Marshal.StructureToPtr(new NativeTypes.ChildEntryHeader { Path = Text(containers, ref at, "two", area) }, containers + offset + parent + child, false);
            Marshal.StructureToPtr(new NativeTypes.ParentEntryHeader { Path = Text(containers, ref at, @"E:\Pool", area), IsHidden = true }, containers + offset + parent + 2 * child, false);
            var list = new NativeTypes.ContainerList();
            list.Read(containers);
            Assert.Equal(new[] { @"D:\Pool", @"E:\Pool" }, list.Parents.Select(p => p.Path));
            Assert.Equal(new[] { "one", "two" }, list.Parents[0].Children.Select(c => c.Path));
            Assert.Equal(50L, list.Parents[0].Size);
            Assert.True(list.Parents[1].IsHidden);
            Assert.Empty(list.Parents[1].Children);

            // Links.
            IntPtr links = Alloc(4096);
            at = area;
            Marshal.StructureToPtr(new NativeTypes.LinkListHeader { Count = 2, Offset = (ulong)area }, links, false);
            var target = Guid.NewGuid();
            Marshal.StructureToPtr(new NativeTypes.LinkHeader { TargetId = target, Name = Text(links, ref at, "first", area) }, links + 24, false);
            Marshal.StructureToPtr(new NativeTypes.LinkHeader { IsDirectory = true, Name = Text(links, ref at, "second", area) }, links + 24 + SizeOf("LinkHeader"), false);
            var linkList = new NativeTypes.LinkList();
            linkList.Read(links);
            Assert.Equal(new[] { "first", "second" }, linkList.Links.Select(l => l.Name));
            Assert.Equal(target, linkList.Links[0].TargetId);
            Assert.True(linkList.Links[1].IsDirectory);

            // Pool part outputs.
            IntPtr outputs = Alloc(4096);
            at = area;
            Marshal.StructureToPtr(new NativeTypes.PoolPartListHeader { Count = 1, Offset = (ulong)area }, outputs, false);
            Marshal.StructureToPtr(new NativeTypes.PoolPartOutputHeader { Capacity = 1UL << 40, IsDefault = true, Name = Text(outputs, ref at, "part", area), Path = Text(outputs, ref at, @"F:\PoolPart.x", area) }, outputs + 24, false);
            var outputList = new NativeTypes.PoolPartOutputList();
            outputList.Read(outputs);
            var output = outputList.Parts.Single();
            Assert.Equal("part", output.Name);
            Assert.Equal(@"F:\PoolPart.x", output.Path);
            Assert.Equal(1UL << 40, output.Capacity);
            Assert.True(output.IsDefault);
        }

        [Fact]
        public void ListsOfSelfContainedRecordsReadEachRecordAgainstItsOwnStart()
        {
            // Incomplete files: a 4-byte count, then records whose Size leads to the next one;
            // each record's path and aliases count from its own start.
            IntPtr files = Alloc(4096);
            Marshal.WriteInt32(files, 2);
            int header = SizeOf("IncompleteFileHeader"), record = 4;
            foreach (var (path, aliases) in new[] { (@"\a.txt", new[] { "x", "yz" }), (@"\b.txt", new string[0]) })
            {
                IntPtr start = files + record;
                int at = header + 8 * aliases.Length;
                var pathText = Text(start, ref at, path);
                for (int i = 0; i < aliases.Length; i++)
                    Marshal.StructureToPtr(Text(start, ref at, aliases[i]), start + header + 8 * i, false);
                Marshal.StructureToPtr(Record("IncompleteFileHeader", "TotalSize", (uint)header, "Size", (uint)at, "IsComplete", true, "Hash", 77u, "Path", pathText, "Count", (uint)aliases.Length), start, false);
                record += at;
            }
            var incomplete = new NativeTypes.IncompleteFileList();
            incomplete.Read(files);
            var read = incomplete.Files.ToArray();
            Assert.Equal(new[] { @"\a.txt", @"\b.txt" }, read.Select(f => f.Path));
            Assert.Equal(new[] { "x", "yz" }, read[0].Aliases);
            Assert.Empty(read[1].Aliases);
            Assert.True(read[0].IsComplete);
            Assert.Equal(77u, read[1].Hash);
            Assert.True(read[0].Equals(new NativeTypes.IncompleteFile { Path = @"\A.TXT", Aliases = new[] { "p", "q" }, Hash = 77 }));

            // Named entries: fixed-size entries after the header, each name counted from its entry.
            IntPtr entries = Alloc(4096);
            int entry = SizeOf("NamedEntryHeader"), first = SizeOf("NamedEntryListHeader"), text = first + 2 * entry;
            Marshal.StructureToPtr(new NativeTypes.NamedEntryListHeader { Count = 2, IsComplete = true }, entries, false);
            Marshal.StructureToPtr(new NativeTypes.NamedEntryHeader { IsActive = true, Range = new NativeTypes.Range { Start = 1, End = 2 }, Name = Text(entries, ref text, "alpha", first) }, entries + first, false);
            Marshal.StructureToPtr(new NativeTypes.NamedEntryHeader { Name = Text(entries, ref text, "beta", first + entry) }, entries + first + entry, false);
            var named = new NativeTypes.NamedEntryList();
            named.Read(entries);
            Assert.True(named.IsComplete);
            Assert.Equal(new[] { "alpha", "beta" }, named.Entries.Select(e => e.Name));
            Assert.Equal(2UL, named.Entries.First().Range.End);
        }
    }
}
