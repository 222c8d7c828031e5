using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Codec;
using CoveNative.Extensions;

namespace CloudDriveService.Cloud.Driver {
    /// <summary>
    /// Container for the fixed-layout records passed to and from the kernel driver. Each record
    /// writes itself to, or reads itself from, unmanaged memory that the caller supplies and sizes
    /// with GetSize or GetMarshalSize.
    /// </summary>
    internal sealed class NativeTypes {
        /// <summary>
        /// Sequential layout keeps field order and natural alignment, so the driver's struct has to
        /// declare the same fields in the same order. Here 8 + 1 + 1 + 1 bytes pad to a size of 16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FlagBlock : INativeWritable, INativeReadable {
            public long Timestamp;
            /// <summary>
            /// U1 marshals each bool as one byte. A bool without it marshals as a 4-byte BOOL,
            /// which would shift every field after it.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool IsReadOnly;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDeleted;

            /// <summary>
            /// Passing false means nothing already at the destination is freed first. That matches
            /// these records, which hold only blittable fields.
            /// </summary>
            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(FlagBlock));

            /// <summary>
            /// Assigning to this replaces every field in one step, so no value left over from an
            /// earlier read can survive.
            /// </summary>
            public void Read(IntPtr input) {
                this = (FlagBlock)Marshal.PtrToStructure(input, typeof(FlagBlock));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(FlagBlock));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ResourceInfo : INativeWritable, INativeReadable {
            public ulong Id;
            public ulong ParentId;
            public ulong Size;
            public ulong Quota;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsFolder;
            public uint Attributes;
            public uint Revision;
            public ulong ModifiedTicks;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(ResourceInfo));

            public void Read(IntPtr input) {
                this = (ResourceInfo)Marshal.PtrToStructure(input, typeof(ResourceInfo));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(ResourceInfo));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IdentifiedEntry : INativeReadable {
            public ulong Version;
            public Guid ShareGuid;
            public ulong Token;

            public void Read(IntPtr input) {
                this = (IdentifiedEntry)Marshal.PtrToStructure(input, typeof(IdentifiedEntry));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(IdentifiedEntry));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PointerTriple : INativeWritable {
            public IntPtr Primary;
            public IntPtr Secondary;
            public IntPtr Tertiary;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(PointerTriple));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PointerBlock : INativeWritable {
            public IntPtr Head;
            public IntPtr Tail;
            public IntPtr Left;
            public IntPtr Right;
            public IntPtr Parent;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(PointerBlock));
        }

        /// <summary>
        /// Layout is an 8-byte count, then for each item an 8-byte size prefix followed by the
        /// item's bytes. For example, with a count of 2 and sizes 24 and 40, the first item starts
        /// at offset 16 and the second at 16 + 24 + 8 = 48.
        /// </summary>
        public struct ItemList<T0> : INativeReadable
            where T0 : INativeReadable, new() {
            public IEnumerable<T0> Items;

            public unsafe void Read(IntPtr input) {
                byte* ptr = (byte*)input;
                CountHeader length = (CountHeader)Marshal.PtrToStructure((IntPtr)ptr, typeof(CountHeader));
                ptr += Marshal.SizeOf(typeof(CountHeader));
                var list = new List<T0>();
                // The count is unsigned, so the loop compares it as ulong. A zero count yields an
                // empty list.
                for (long count = 0; (ulong)count < length.Count; ++count) {
                    long itemSize = Marshal.ReadInt64((IntPtr)ptr);
                    ptr += 8;
                    T0 item = new T0();
                    item.Read((IntPtr)ptr);
                    list.Add(item);
                    // The cursor moves by the size the driver wrote, not by the item's own marshal
                    // size. This lets items that carry trailing data, such as string blobs, be
                    // skipped as a whole.
                    ptr += itemSize;
                }

                Items = list;
            }

            /// <summary>
            /// Reports only the count header. The total length depends on the data, so the caller
            /// must provide the whole buffer itself.
            /// </summary>
            public int GetMarshalSize() => Marshal
                .SizeOf(typeof(CountHeader));
        }

        /// <summary>
        /// Describes bytes stored elsewhere in the same buffer. Offset is counted from the start of
        /// the enclosing record, not from this blob, and Length is in bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct StringBlob {
            public ulong Length;
            public ulong Offset;

            private unsafe Stream OpenStream(IntPtr input) {
                byte* ustring = (byte*)input;
                // The base pointer must be the same record start that was used when Offset was
                // written. Any other base reads the wrong bytes.
                ustring += Offset;
                return new UnmanagedMemoryStream(ustring, (long)Length);
            }

            public string ToString(IntPtr input) {
                string result;
                using (Stream stream = this.OpenStream(input)) {
                    // The bytes are decoded as UTF-16LE without a terminator. For example, "ab"
                    // has a Length of 4.
                    result = Encoding.Unicode.GetString(stream.ToArray());
                }
                return result;
            }

            public byte[] ReadBytes(IntPtr input) {
                byte[] result;
                using (Stream stream = this.OpenStream(input)) {
                    result = stream.ToArray();
                }
                return result;
            }

            /// <summary>
            /// Copies data at pointer and moves pointer past it, so consecutive calls pack blobs
            /// one after another. The returned Offset is pointer minus start, taken before the
            /// copy.
            /// </summary>
            public unsafe static StringBlob CreateBlob(byte* start, ref byte* pointer, byte[] data) {
                StringBlob result = new StringBlob() {
                    Offset = (ulong)(pointer - start),
                    Length = (uint)data.Length
                };
                Marshal.Copy(data, 0, (IntPtr)pointer, data.Length);
                pointer += data.Length;
                return result;
            }
        }

        public struct USER_CLOUD_PART : INativeReadable {
            public string Name;
            public Guid DriveId;
            public Guid ParentId;
            public Guid OwnerId;
            public string Path;
            public uint Kind;
            public ulong Size;
            public ulong CreatedTicks;
            public bool IsShared;
            public ulong ModifiedTicks;
            public bool IsLocked;
            public ulong Revision;
            public ulong Version;
            public string Description;
            public string Checksum;
            public uint Status;
            public bool IsPublic;
            public bool IsFavorite;
            public bool IsDeleted;
            public bool IsArchived;
            public bool IsSynced;
            public bool IsPinned;
            public bool CanWrite;
            public bool CanShare;
            public bool CanDelete;
            public bool CanRename;
            public bool CanDownload;
            public bool IsHidden;

            /// <summary>
            /// Every string blob in the record is resolved against input, the start of this record.
            /// The strings must therefore lie inside the same buffer that the driver filled.
            /// </summary>
            public void Read(IntPtr input) {
                PartRecord nativePart = (PartRecord)Marshal.PtrToStructure(input,
                    typeof(PartRecord));
                this.Name = nativePart.Name.ToString(input);
                this.DriveId = nativePart.DriveId;
                this.ParentId = nativePart.ParentId;
                this.OwnerId = nativePart.OwnerId;
                this.Path = nativePart.Path.ToString(input);
                this.Kind = nativePart.Kind;
                this.Size = nativePart.Size;
                this.CreatedTicks = nativePart.CreatedTicks;
                this.IsShared = nativePart.IsShared;
                this.ModifiedTicks = nativePart.ModifiedTicks;
                this.IsLocked = nativePart.IsLocked;
                this.Revision = nativePart.Revision;
                this.Version = nativePart.Version;
                this.Description = nativePart.Description.ToString(input);
                this.Checksum = nativePart.Checksum.ToString(input);
                this.Status = nativePart.Status;
                this.IsPublic = nativePart.IsPublic;
                this.IsFavorite = nativePart.IsFavorite;
                this.IsDeleted = nativePart.IsDeleted;
                this.IsArchived = nativePart.IsArchived;
                this.IsSynced = nativePart.IsSynced;
                this.IsPinned = nativePart.IsPinned;
                this.CanWrite = nativePart.CanWrite;
                this.CanShare = nativePart.CanShare;
                this.CanDelete = nativePart.CanDelete;
                this.CanRename = nativePart.CanRename;
                this.CanDownload = nativePart.CanDownload;
                this.IsHidden = nativePart.IsHidden;
            }

            /// <summary>
            /// Covers only the fixed part. The string bytes come after it and are not counted.
            /// </summary>
            public int GetMarshalSize() => Marshal.SizeOf(
                typeof(PartRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SyncStateRecord : INativeReadable {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;
            public long Timestamp;
            public ulong Size;
            public ulong Offset;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirty;

            public void Read(IntPtr input) {
                this = (SyncStateRecord)Marshal.PtrToStructure(input, typeof(SyncStateRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(SyncStateRecord));
        }

        /// <summary>
        /// IsValid has no U1, so it marshals as a 4-byte BOOL. The driver's field must be 4 bytes
        /// wide to match.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ExtendedRecord : INativeWritable {
            public long Ticks;
            public ulong Length;
            public uint Count;
            public IntPtr Handle;
            public ulong Capacity;
            public ulong Limit;
            public bool IsValid;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(ExtendedRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CounterRecord : INativeWritable, INativeReadable {
            public int Value;

            public void Read(IntPtr input) {
                this = (CounterRecord)Marshal.PtrToStructure(input, typeof(CounterRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(CounterRecord));

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(CounterRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct USER_RANGE : INativeWritable, INativeReadable {
            public ulong Start;
            public ulong End;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(USER_RANGE));

            public void Read(IntPtr input) {
                this = (USER_RANGE)Marshal.PtrToStructure(input,
                    typeof(USER_RANGE));
            }

            public int GetMarshalSize() => Marshal.SizeOf(
                typeof(USER_RANGE));
        }

        /// <summary>
        /// Layout is an 8-byte count followed by the ranges packed with no prefixes, 16 bytes each.
        /// For example, a count of 3 takes 8 + 48 = 56 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RangeList : INativeReadable {
            public long Count;
            public IEnumerable<USER_RANGE> Ranges;

            public unsafe void Read(IntPtr input) {
                byte* ptr = (byte*)input;
                this.Count = *(long*)ptr;
                ptr += 8;
                var list = new List<USER_RANGE>();
                // Each range is copied straight from memory. This works because USER_RANGE is two
                // ulongs with no padding.
                for (int i = 0; i < Count; i++) {
                    USER_RANGE range = *(USER_RANGE*)ptr;
                    list.Add(range);
                    ptr += sizeof(USER_RANGE);
                }

                this.Ranges = list;
            }

            /// <summary>
            /// Reports only the 8-byte count. The ranges follow it and are sized by that count.
            /// </summary>
            public int GetMarshalSize() => Marshal.SizeOf(
                typeof(ulong));
        }

        /// <summary>
        /// Layout is a 4-byte header holding Total, then an 8-byte range count, then 16 bytes per
        /// range. With two ranges that is 4 + 8 + 32 = 44 bytes.
        /// </summary>
        public struct RangeSet : INativeWritable, INativeReadable {
            public uint Total;
            public IEnumerable<USER_RANGE> Ranges;

            public static RangeSet FromRange(uint acc,
                USER_RANGE single) => new RangeSet() {
                    Total = acc,
                    Ranges = new USER_RANGE[] { single }
                };

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(new RangeSetHeader() {
                    Count = Total
                }, output, false);
                // The count is written right after the 4-byte header with no alignment padding, so
                // the reader has to use the same offset.
                output = HexFormatter.Add(output, Marshal.SizeOf(typeof(RangeSetHeader)));
                // A null Ranges is written as a count of 0, which reads back as an empty list, not
                // null.
                if (Ranges == null) {
                    Marshal.WriteInt64(output, 0L);
                } else {
                    // Ranges is enumerated here and again in GetSize. Both passes must give the
                    // same count, or the bytes written will not match the buffer size.
                    Marshal.WriteInt64(output, (long)Ranges.Count());
                    output = HexFormatter.Add(output, 8);
                    foreach (USER_RANGE source in Ranges) {
                        var item = new USER_RANGE();
                        item.Start = source.Start;
                        item.End = source.End;
                        item.Write(output);
                        output = HexFormatter.Add(output, item.GetSize());
                    }
                }
            }

            /// <summary>
            /// This must agree byte for byte with Write, including the 8-byte count when Ranges is
            /// null.
            /// </summary>
            public int GetSize() {
                if (Ranges == null) {
                    return Marshal.SizeOf(typeof(RangeSetHeader)) + 8;
                }

                return Marshal.SizeOf(typeof(RangeSetHeader)) + 8 + Ranges.Count() * Marshal
                    .SizeOf(typeof(USER_RANGE));
            }

            public void Read(IntPtr input) {
                // Mirrors Write: the header first, then the 8-byte count at offset 4, then the
                // ranges.
                RangeSetHeader header = (RangeSetHeader)Marshal.PtrToStructure(input, typeof(RangeSetHeader));
                this.Total = header.Count;
                input = HexFormatter.Add(input, Marshal.SizeOf(typeof(RangeSetHeader)));
                long count = Marshal.ReadInt64(input);
                input = HexFormatter.Add(input, 8);
                var list = new List<USER_RANGE>();
                // A count of zero or less gives an empty list.
                for (int i = 0; i < count; i++) {
                    var range = new USER_RANGE();
                    range.Read(input);
                    list.Add(range);
                    input = HexFormatter.Add(input, range.GetMarshalSize());
                }

                this.Ranges = list;
            }

            public int GetMarshalSize() => Marshal.SizeOf(
                typeof(RangeSetHeader)) + 8 + 100 * Marshal.SizeOf(typeof(USER_RANGE));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SizeRecord : INativeReadable {
            public uint Code;

            public void Read(IntPtr input) {
                this = (SizeRecord)Marshal.PtrToStructure(input, typeof(SizeRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(SizeRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ExtentRecord : INativeReadable {
            public VolumeStatsBlock Extent;
            public ulong Offset;
            public ulong Length;
            public ulong Capacity;
            public uint Attributes;
            public uint Revision;

            public void Read(IntPtr input) {
                this = (ExtentRecord)Marshal.PtrToStructure(input, typeof(ExtentRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(ExtentRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct VolumeStatsBlock {
            public ulong Total;
            public ulong Used;
            public ulong Free;
            public ulong Reserved;
            public ulong Dirty;
            public ulong Pending;
            public ulong Errors;
            public ulong Reads;
            public ulong Writes;
            public ulong Hits;
            public ulong Misses;
            public ulong Evictions;
            public ulong Allocated;
            public ulong Released;
            public ulong Peak;
            public ulong Committed;
            public ulong Limit;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GuidFlagsRecord : INativeWritable {
            public Guid Id;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsRoot;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDefault;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(GuidFlagsRecord));
        }

        /// <summary>
        /// The 1-byte bool is followed by 7 bytes of padding before Length, so the record is 24
        /// bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OffsetRecord : INativeWritable {
            public ulong Offset;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsCompressed;
            public ulong Length;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(OffsetRecord));
        }

        /// <summary>
        /// 4 bytes. Its size sets where the range count begins in RangeSet.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct RangeSetHeader {
            public uint Count;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IdRecord : INativeWritable {
            public ulong Id;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(IdRecord));
        }

        /// <summary>
        /// A 16-byte Guid followed by a 16-byte blob descriptor, 32 bytes in all. The payload bytes
        /// start right after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct BlobHeader {
            public Guid Id;
            public StringBlob Data;
        }

        public struct BinaryPayload : INativeWritable {
            public Guid Id;
            public byte[] Data;

            /// <summary>
            /// The output buffer must hold GetSize bytes. For example, 10 data bytes sit at offset
            /// 32, for 42 bytes in total.
            /// </summary>
            public unsafe void Write(IntPtr output) {
                var fullObject = new BlobHeader();
                fullObject.Id = Id;
                var memPtr = ((byte*)output
                    + Marshal.SizeOf(typeof(BlobHeader)));
                // The blob is copied first because its Offset is only known once the copy position
                // is fixed. The header is written afterwards.
                fullObject.Data = StringBlob.CreateBlob(
                    (byte*)output, ref memPtr, Data);
                Marshal.StructureToPtr(fullObject,
                    output, false);
            }

            /// <summary>
            /// Data must not be null, because its length is read here and copied in Write.
            /// </summary>
            public int GetSize() => Marshal.SizeOf(
                typeof(BlobHeader)) + Data.Length;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GuidHeader : INativeWritable {
            public Guid Id;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output,
                    false);
            }

            public int GetSize() => Marshal.SizeOf(
                typeof(GuidHeader));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FlagRecord : INativeReadable {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;

            public void Read(IntPtr input) {
                this = (FlagRecord)Marshal.PtrToStructure(input, typeof(FlagRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(FlagRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RangeHandle : INativeWritable {
            public USER_RANGE Range;
            public IntPtr Handle;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(RangeHandle));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IndexRecord : INativeWritable {
            public uint Index;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(IndexRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PointerRecord : INativeReadable {
            public uint Index;
            public IntPtr Handle;

            public void Read(IntPtr input) {
                this = (PointerRecord)Marshal.PtrToStructure(input, typeof(PointerRecord));
            }
            public int GetMarshalSize() => Marshal.SizeOf(typeof(PointerRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct HandleRecord : INativeWritable {
            public IntPtr Handle;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(HandleRecord));
        }

        /// <summary>
        /// Holds only the blob descriptor, 16 bytes. The text bytes follow it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct StringHeader {
            public StringBlob Value;
        }

        public struct StringPayload : INativeWritable {
            public string Text;

            /// <summary>
            /// Text is stored as UTF-16LE right after the header. For example, "hi" gives Offset
            /// 16, Length 4 and 20 bytes in total.
            /// </summary>
            public unsafe void Write(IntPtr output) {
                var fullObject = new StringHeader();
                var memPtr = ((byte*)output
                    + Marshal.SizeOf(typeof(StringHeader)));
                // A null Text throws here, and the same happens in GetSize.
                fullObject.Value = StringBlob.CreateBlob(
                    (byte*)output, ref memPtr,
                    Encoding.Unicode.GetBytes(Text));
                Marshal.StructureToPtr(fullObject,
                    output, false);
            }

            public int GetSize() => Marshal.SizeOf(
                typeof(StringHeader)) + Encoding.Unicode.GetByteCount(Text);
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ChangeFlagsRecord : INativeWritable {
            public Guid Id;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirty;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output,
                    false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(ChangeFlagsRecord));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FlagTriple : INativeWritable {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirty;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLocked;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output,
                    false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(FlagTriple));
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct GuidSizeRecord : INativeWritable {
            public Guid Id;
            public ulong Size;

            public void Write(IntPtr output) {
                Marshal.StructureToPtr(this, output, false);
            }

            public int GetSize(
            ) => Marshal.SizeOf(typeof(GuidSizeRecord));
        }

        /// <summary>
        /// An 8-byte unsigned count that leads an ItemList buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct CountHeader {
            public ulong Count;
        }

        /// <summary>
        /// The fixed part of a part record as the driver lays it out. Its string blob offsets count
        /// from the start of this record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PartRecord {
            public StringBlob Path;
            public Guid DriveId;
            public Guid ParentId;
            public Guid OwnerId;
            public StringBlob Name;
            public uint Kind;
            public ulong Size;
            public ulong CreatedTicks;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsShared;
            public ulong ModifiedTicks;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLocked;
            public ulong Revision;
            public ulong Version;
            public StringBlob Description;
            public StringBlob Checksum;
            public uint Status;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsPublic;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsFavorite;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDeleted;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsArchived;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSynced;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsPinned;
            [MarshalAs(UnmanagedType.U1)]
            public bool CanWrite;
            [MarshalAs(UnmanagedType.U1)]
            public bool CanShare;
            [MarshalAs(UnmanagedType.U1)]
            public bool CanDelete;
            [MarshalAs(UnmanagedType.U1)]
            public bool CanRename;
            [MarshalAs(UnmanagedType.U1)]
            public bool CanDownload;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
        }
    }
}
