/*
 * Describes the byte layouts exchanged with native code through raw memory buffers and converts
 * them to and from managed values. Writable types pair GetSize, a byte count built from a header
 * plus encoded UTF-16 text or raw bytes, with Write, which lays that header and its trailing data
 * out at a pointer. Readable types parse a filled buffer in Read, usually after checking a size
 * field in the header against the marshaled size of this code's layout. Variable-length text
 * travels as NativeString descriptors holding a byte length and a byte offset. Each format
 * measures those offsets from its own base: the buffer start, the entry's own header, or a string
 * area named by a header Offset field. Private record and header structs mirror the native layout,
 * and public counterparts copy their scalars and turn descriptors into strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Codec;
using CoveNative.Extensions;

namespace DrivePoolService.Pool.CoveFsDriver
{
    /// <summary>
    /// Container class for all the Native data types that we use through the CoveFS sub-system.
    /// </summary>
    internal sealed class NativeTypes
    {
        /// <summary>
        /// Fixed-size record read directly from native memory. With default sequential alignment it
        /// takes 60 bytes: Size at 0, ProviderId at 4, Flags at 20, VolumeId at 24, ContainerId at
        /// 40, and the one-byte IsEnabled at 56, padded up to a multiple of four.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ProviderRecord : INativeReadable
        {
            public uint Size;
            public Guid ProviderId;
            public uint Flags;
            public Guid VolumeId;
            public Guid ContainerId;
            /// <summary>
            /// U1 makes the flag a single byte. Without it the marshaler would use a four-byte
            /// Win32 BOOL, and the record's marshaled size would no longer match the native one.
            /// </summary>
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;

            public void Read(nint pointer)
            {
                // Replaces the whole struct with a copy marshaled from pointer. GetType() on a
                // struct instance yields ProviderRecord, so this matches passing
                // typeof(ProviderRecord). The memory at pointer must hold at least GetSize()
                // bytes.
                this = (ProviderRecord)Marshal.PtrToStructure(pointer, GetType());
            }

            public int GetSize()
            {
                // Reports the marshaled size, which callers use for buffer sizing. It is not the
                // managed size of the struct.
                return Marshal.SizeOf<ProviderRecord>(this);
            }
        }

        /// <summary>
        /// A single Guid, so the marshaled record is 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ObjectIdRecord : INativeReadable
        {
            public Guid ObjectId;

            public void Read(nint pointer)
            {
                this = (ObjectIdRecord)Marshal.PtrToStructure(pointer, GetType());
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ObjectIdRecord>(this);
            }
        }

        /// <summary>
        /// Layout: eight one-byte flags fill bytes 0–7, the six U4 counters take 8–31 and Errors
        /// takes 32–35. Six more one-byte flags follow at 36–41, padded to 44 bytes. Read and Write
        /// use the same layout, so a value written and read back is unchanged.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct VolumeStatistics : INativeWritable, INativeReadable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsMounted;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsReadOnly;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsCompressed;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEncrypted;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSparse;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirty;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsOnline;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLocked;
            [MarshalAs(UnmanagedType.U4)]
            public uint ReadOps;
            [MarshalAs(UnmanagedType.U4)]
            public uint WriteOps;
            [MarshalAs(UnmanagedType.U4)]
            public uint DeleteOps;
            [MarshalAs(UnmanagedType.U4)]
            public uint CreateOps;
            [MarshalAs(UnmanagedType.U4)]
            public uint OpenOps;
            [MarshalAs(UnmanagedType.U4)]
            public uint CloseOps;
            public int Errors;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsRemovable;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsNetwork;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsVirtual;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSystem;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsBackup;

            public void Read(nint pointer)
            {
                this = (VolumeStatistics)Marshal.PtrToStructure(pointer, typeof(VolumeStatistics));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<VolumeStatistics>(this);
            }

            public void Write(nint pointer)
            {
                // Passing false means StructureToPtr frees nothing already at pointer before
                // copying. That setting only matters for fields that own native memory, and this
                // struct has none.
                Marshal.StructureToPtr<VolumeStatistics>(this, pointer, false);
            }

            /// <summary>
            /// Returns the same marshaled size as GetSize.
            /// </summary>
            public int GetSize2()
            {
                return Marshal.SizeOf<VolumeStatistics>(this);
            }
        }

        /// <summary>
        /// Layout: three one-byte flags at 0–2, Count aligned to offset 4, and four more flags at
        /// 8–11, for 12 bytes in total.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct ClusterStatistics : INativeWritable, INativeReadable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirty;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsFull;
            [MarshalAs(UnmanagedType.U4)]
            public uint Count;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsFixed;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDynamic;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSealed;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsRetired;

            public void Read(nint pointer)
            {
                this = (ClusterStatistics)Marshal.PtrToStructure(pointer, typeof(ClusterStatistics));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ClusterStatistics>(this);
            }

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<ClusterStatistics>(this, pointer, false);
            }

            public int GetSize2()
            {
                return Marshal.SizeOf<ClusterStatistics>(this);
            }
        }

        /// <summary>
        /// Size is followed by four padding bytes so that the first U8 counter starts at offset 8.
        /// The 22 counters end at 184, which is the marshaled size that Read checks Size against.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        internal struct PoolStatistics : INativeWritable, INativeReadable
        {
            public uint Size;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter01;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter02;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter03;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter04;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter05;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter06;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter07;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter08;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter09;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter10;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter11;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter12;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter13;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter14;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter15;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter16;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter17;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter18;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter19;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter20;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter21;
            [MarshalAs(UnmanagedType.U8)]
            public ulong Counter22;

            public void Read(nint pointer)
            {
                // Marshals into a temporary first. The instance is overwritten only when the
                // buffer's self-reported Size equals this layout's marshaled size of 184 bytes. On
                // a mismatch the ArgumentException leaves the current values untouched.
                PoolStatistics temp = (PoolStatistics)Marshal.PtrToStructure(pointer, typeof(PoolStatistics));
                if (temp.Size != Marshal.SizeOf(typeof(PoolStatistics)))
                    throw new ArgumentException("Incorrect statistics size.");

                this = temp;
            }

            public int GetSize()
            {
                return Marshal.SizeOf<PoolStatistics>(this);
            }

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<PoolStatistics>(this, pointer, false);
            }

            public int GetSize2()
            {
                return Marshal.SizeOf<PoolStatistics>(this);
            }
        }

        /// <summary>
        /// Descriptor for UTF-16 text stored elsewhere in the same buffer, 8 bytes in total. Length
        /// counts bytes, not characters. Offset is a byte distance from a base address chosen by
        /// the enclosing format, not from the descriptor itself. No terminator is written or
        /// expected.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NativeString
        {
            public uint Length;
            public uint Offset;

            public unsafe string GetString(nint pointer)
            {
                // Halving Length converts bytes to UTF-16 characters. For example, Length 10 and
                // Offset 64 read five characters starting 64 bytes past pointer. An odd Length
                // drops its last byte, and Length 0 yields an empty string.
                return Marshal.PtrToStringUni((IntPtr)((byte*)pointer + Offset), (int)(Length / 2));
            }

            public static unsafe NativeString Pack(byte* pointer, ref byte* freePointer, string value)
            {
                // Encodes value as UTF-16 little-endian, copies it to freePointer and records its
                // offset relative to pointer. It then advances freePointer so the next Pack
                // appends directly after. Example: "AB" with freePointer at pointer+32 gives
                // Offset 32 and Length 4, leaving freePointer at pointer+36. A null value throws
                // ArgumentNullException from GetBytes, and the caller must have room for the
                // bytes.
                byte[] valueBytes = Encoding.Unicode.GetBytes(value);
                NativeString nativeString = new NativeString()
                {
                    Offset = (uint)(freePointer - pointer),
                    Length = (uint)valueBytes.Length
                };

                Marshal.Copy(valueBytes, 0, (IntPtr)freePointer, valueBytes.Length);

                freePointer = freePointer + valueBytes.Length;
                return nativeString;
            }
        }

        /// <summary>
        /// Self-contained block: an 8-byte NativeString descriptor followed immediately by the
        /// text, with the offset measured from the start of this block.
        /// </summary>
        public struct NativeStringValue : INativeWritable
        {
            public string Text;

            public unsafe void Write(nint pointer)
            {
                byte* pFree = (byte*)pointer;
                byte[] valueBytes = Encoding.Unicode.GetBytes(Text);
                NativeString nativeString;
                nativeString.Length = (uint)valueBytes.Length;
                // The offset equals the descriptor's own size, so the text begins right after it.
                // For "abc" this gives Length 6 and Offset 8, and the block is 14 bytes, matching
                // GetSize.
                nativeString.Offset = (uint)Marshal.SizeOf(typeof(NativeString));

                Marshal.StructureToPtr<NativeString>(nativeString, (IntPtr)pFree, false);

                pFree = pFree + nativeString.Offset;

                Marshal.Copy(valueBytes, 0, (IntPtr)pFree, valueBytes.Length);
            }

            /// <summary>
            /// Uses the same UTF-16 byte count that Write copies. A null Text throws
            /// ArgumentNullException here and in Write.
            /// </summary>
            public int GetSize()
            {
                int valueSize = Encoding.Unicode.GetByteCount(Text);
                return Marshal.SizeOf(typeof(NativeString)) + valueSize;
            }
        }

        /// <summary>
        /// Same descriptor shape as NativeString, but for raw bytes. ReadBytes copies Length bytes
        /// starting Offset bytes past pointer, so pointer must be the base the offset was measured
        /// from. Length 0 yields an empty array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NativeByteArray
        {
            public uint Length;
            public uint Offset;

            public unsafe byte[] ReadBytes(nint pointer)
            {
                byte[] buffer = new byte[(int)Length];
                Marshal.Copy((IntPtr)((byte*)pointer + Offset), buffer, 0, (int)Length);
                return buffer;
            }
        }

        /// <summary>
        /// Count is followed by exactly ten inline Int64 slots and then Total. With alignment,
        /// Items starts at offset 8 and Total at 88, for 96 bytes. After Read, Items always has ten
        /// elements whatever Count says, because Count is not applied to the array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ExtentList : INativeReadable
        {
            public uint Count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public long[] Items;
            public long Total;

            public void Read(nint pointer)
            {
                this = (ExtentList)Marshal.PtrToStructure(pointer, typeof(ExtentList));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ExtentList>(this);
            }
        }

        /// <summary>
        /// One-byte input buffer holding a single flag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ToggleRecord : INativeWritable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsOn;

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<ToggleRecord>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(ToggleRecord));
            }
        }

        /// <summary>
        /// Native layout of one entry in the array that follows PoolPartsHeader. Its four trailing
        /// NativeString descriptors hold offsets measured from the start of the whole buffer, not
        /// from this record. It is private, so PoolPart.Load and PoolPartCollection are its only
        /// readers.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PoolPartRecord : INativeReadable
        {
            public CoveNativeSafe.winbase.WIN32_ERROR Handle;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsOpen;
            public ulong Size;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsAllocated;
            public ulong Capacity;
            public Guid FirstId;
            public Guid SecondId;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsPrimary;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsActive;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsReadOnly;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLocked;
            public ExtentList Extents;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsMapped;
            public ulong Used;
            public ulong Reserved;
            [MarshalAs(UnmanagedType.U1)]
            public bool HasAlias;
            public int Index;
            [MarshalAs(UnmanagedType.U1)]
            public bool HasLink;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSystem;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsTemporary;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSparse;
            public Guid Token;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDefault;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsRetained;
            public NativeString RootPath;
            public NativeString FullPath;
            public NativeString Alias;
            public NativeString Link;

            public void Read(nint pointer)
            {
                this = (PoolPartRecord)Marshal.PtrToStructure(pointer, typeof(PoolPartRecord));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<PoolPartRecord>(this);
            }
        }

        /// <summary>
        /// Managed copy of PoolPartRecord in which the four string descriptors become strings. A
        /// string stays null when its descriptor has zero length or zero offset. Alias and Link
        /// also stay null when HasAlias or HasLink is false.
        /// </summary>
        public struct PoolPart
        {
            public CoveNativeSafe.winbase.WIN32_ERROR Handle;
            public bool IsOpen;
            public ulong Size;
            public bool IsAllocated;
            public ulong Capacity;
            public Guid FirstId;
            public Guid SecondId;
            public bool IsPrimary;
            public bool IsActive;
            public bool IsReadOnly;
            public bool IsLocked;
            public ExtentList Extents;
            public bool IsMapped;
            public ulong Used;
            public ulong Reserved;
            public bool HasAlias;
            public int Index;
            public string RootPath;
            public string FullPath;
            public string Alias;
            public string Link;
            public bool IsHidden;
            public bool IsSystem;
            public bool IsTemporary;
            public bool IsSparse;
            public Guid Token;
            public bool IsDefault;
            public bool IsRetained;

            public string GetExtension()
            {
                // Takes the part of FullPath that lies past RootPath's length, passes it through
                // EnsureNoBackslashAtEnd and EnsureNoBackslashAtStart, and splits it on '.'.
                // Example: RootPath "X:\R" and FullPath "X:\R\name.ext" give "\name.ext", then
                // "name.ext", then "EXT". Both paths must be non-null, and FullPath must be at
                // least as long as RootPath, or this line throws.
                var typeSplit = this.FullPath.Substring(this.RootPath.Length).EnsureNoBackslashAtEnd().EnsureNoBackslashAtStart().Split('.');
                // Exactly one dot is required. A name without a dot, or with two or more dots such
                // as "a.b.c", yields null rather than an extension.
                if (typeSplit.Length != 2)
                    return null;

                return typeSplit[1].ToUpperInvariant();
            }

            public void Load(nint source, nint recordPointer)
            {
                // Only the record is read from recordPointer; its embedded NativeString offsets are
                // resolved against source, the buffer start.
                PoolPartRecord part = (PoolPartRecord)Marshal.PtrToStructure(recordPointer, typeof(PoolPartRecord));

                this.Handle = part.Handle;
                this.IsOpen = part.IsOpen;
                this.Size = part.Size;
                this.IsAllocated = part.IsAllocated;
                this.Capacity = part.Capacity;
                this.FirstId = part.FirstId;
                this.SecondId = part.SecondId;
                this.IsPrimary = part.IsPrimary;
                this.IsActive = part.IsActive;
                this.IsReadOnly = part.IsReadOnly;
                this.IsLocked = part.IsLocked;
                this.Extents = part.Extents;
                this.IsMapped = part.IsMapped;
                this.Used = part.Used;
                this.Reserved = part.Reserved;
                this.HasAlias = part.HasAlias;
                this.Index = part.Index;
                this.IsHidden = part.IsHidden;
                this.IsSystem = part.IsSystem;
                this.IsTemporary = part.IsTemporary;
                this.IsSparse = part.IsSparse;
                this.Token = part.Token;
                this.IsDefault = part.IsDefault;
                this.IsRetained = part.IsRetained;

                // A zero length or zero offset is read as "no string" and leaves the field null.
                // Offset 0 from source would land on the buffer's header rather than on text.
                if (part.FullPath.Length > 0 && part.FullPath.Offset > 0)
                    this.FullPath = part.FullPath.GetString(source);

                if (part.RootPath.Length > 0 && part.RootPath.Offset > 0)
                    this.RootPath = part.RootPath.GetString(source);

                // Alias and Link are also gated by their flags. When HasAlias or HasLink is false,
                // the descriptor is ignored even if it is non-empty.
                if (part.HasAlias && part.Alias.Length > 0 && part.Alias.Offset > 0)
                    this.Alias = part.Alias.GetString(source);

                if (part.HasLink && part.Link.Length > 0 && part.Link.Offset > 0)
                    this.Link = part.Link.GetString(source);
            }
        }

        /// <summary>
        /// Parses a PoolPartsHeader followed by Count PoolPartRecords packed back to back at a
        /// fixed stride. The result is exposed as a read-only sequence of PoolPart.
        /// </summary>
        internal struct PoolPartCollection : INativeReadable
        {
            public IEnumerable<PoolPart> Parts;

            public unsafe void Read(nint pointer)
            {
                PoolPartsHeader header = (PoolPartsHeader)Marshal.PtrToStructure(pointer, typeof(PoolPartsHeader));
                // The header's Size acts as a stride check. It must equal this code's marshaled
                // PoolPartRecord size, or ArgumentException is thrown before any record is read.
                if (header.Size != Marshal.SizeOf(typeof(PoolPartRecord)))
                    throw new ArgumentException("Incorrect pool part size.");

                // The first record sits at the offset of the inline PoolParts field inside the
                // header, found with Marshal.OffsetOf and added to pointer through
                // HexFormatter.Add. Later records follow at steps of the PoolPartRecord size.
                byte* poolParts = (byte*)HexFormatter.Add(pointer, Marshal.OffsetOf(typeof(PoolPartsHeader), nameof(PoolPartsHeader.PoolParts)));
                var pools = new List<PoolPart>();

                for (int i = 0; i < header.Count; i++)
                {
                    PoolPart part = default(PoolPart);
                    // Each record is read from its own address, but its strings resolve against
                    // pointer, the buffer start.
                    part.Load(pointer, (IntPtr)poolParts);
                    pools.Add(part);
                    poolParts = poolParts + Marshal.SizeOf(typeof(PoolPartRecord));
                }

                // AsReadOnly wraps the list, so mutation attempts through a cast to IList throw
                // NotSupportedException.
                this.Parts = pools.AsReadOnly();
            }

            public int GetSize()
            {
                // Covers only the header together with its one inline record. Buffers holding more
                // records need space beyond this figure.
                return Marshal.SizeOf(typeof(PoolPartsHeader));
            }
        }

        /// <summary>
        /// Length followed by two pointer-sized fields. That is 24 bytes in a 64-bit process
        /// (4-byte Length, 4 padding, two 8-byte fields) and 12 bytes in a 32-bit process.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ItemHeader : INativeWritable
        {
            public int Length;
            public nint Buffer;
            public nint Cursor;

            public void Write(nint pointer)
            {
                // Write stamps Length with the struct's own marshaled size before copying,
                // overwriting any value the caller set.
                Length = GetSize();
                Marshal.StructureToPtr<ItemHeader>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ItemHeader>(this);
            }
        }

        /// <summary>
        /// Size followed by seven pointer-sized reserved fields. That is 64 bytes in a 64-bit
        /// process (4 + 4 padding + 56) and 32 in a 32-bit one. Write stamps Size with that figure
        /// before copying.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ExtendedHeader : INativeWritable
        {
            public int Size;
            public nint Reserved1;
            public nint Reserved2;
            public nint Reserved3;
            public nint Reserved4;
            public nint Reserved5;
            public nint Reserved6;
            public nint Reserved7;

            public void Write(nint pointer)
            {
                Size = GetSize();
                Marshal.StructureToPtr<ExtendedHeader>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ExtendedHeader>(this);
            }
        }

        /// <summary>
        /// One fixed-stride entry of the list after FileInfoListHeader. Its Name offset is measured
        /// from the start of the list buffer, not from this record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct FileInfoRecord : INativeReadable
        {
            public CoveNativeSafe.winbase.WIN32_ERROR Handle;
            public Guid Token;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirectory;
            public Guid ParentId;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLink;
            public NativeString Name;

            public void Read(nint pointer)
            {
                this = (FileInfoRecord)Marshal.PtrToStructure(pointer, typeof(FileInfoRecord));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<FileInfoRecord>(this);
            }
        }

        /// <summary>
        /// Managed form of FileInfoRecord. Load reads the record at recordPointer and resolves Name
        /// against pointer, the list's base address.
        /// </summary>
        public struct EVENT_FILE_INFO
        {
            public CoveNativeSafe.winbase.WIN32_ERROR Handle;
            public Guid Token;
            public bool IsDirectory;
            public Guid ParentId;
            public bool IsLink;
            public string Name;

            public void Load(nint pointer, nint recordPointer)
            {
                var record = (FileInfoRecord)Marshal.PtrToStructure(recordPointer, typeof(FileInfoRecord));
                this.Handle = record.Handle;
                this.Token = record.Token;
                this.IsDirectory = record.IsDirectory;
                this.ParentId = record.ParentId;
                this.IsLink = record.IsLink;

                // Name stays null when the descriptor is empty or has a zero offset, which would
                // point at the list header itself.
                if (record.Name.Length > 0 && record.Name.Offset > 0)
                    this.Name = record.Name.GetString(pointer);
            }
        }

        /// <summary>
        /// Copies the list header's scalar fields and then reads Count fixed-size FileInfoRecords
        /// into a read-only sequence.
        /// </summary>
        internal struct FileInfoList : INativeReadable
        {
            public Guid Id;
            public uint Total;
            public bool IsValid;
            public bool IsComplete;
            public bool HasMore;
            public IEnumerable<EVENT_FILE_INFO> Items;

            public unsafe void Read(nint pointer)
            {
                var header = (FileInfoListHeader)Marshal.PtrToStructure(pointer, typeof(FileInfoListHeader));
                // The header's Size must equal the marshaled FileInfoRecord size. Otherwise
                // ArgumentException is thrown before any field of this instance is assigned.
                if (header.Size != Marshal.SizeOf(typeof(FileInfoRecord)))
                    throw new ArgumentException("Incorrect file info size.");

                this.Id = header.Id;
                this.Total = header.Total;
                this.IsValid = header.IsValid;
                this.IsComplete = header.IsComplete;
                this.HasMore = header.HasMore;

                // The header ends in a one-element inline Items array, so the first record starts
                // one record-size before the header's end. With header size H and record size R,
                // entry 0 is at pointer+H−R and each later entry is R bytes further on.
                byte* data = (byte*)pointer;
                data = data + Marshal.SizeOf(typeof(FileInfoListHeader));
                data = data - Marshal.SizeOf(typeof(FileInfoRecord));
                var fileInfos = new List<EVENT_FILE_INFO>();
                for (int i = 0; i < header.Count; i++)
                {
                    EVENT_FILE_INFO fileInfo = default(EVENT_FILE_INFO);
                    fileInfo.Load(pointer, (IntPtr)data);
                    fileInfos.Add(fileInfo);
                    data = data + Marshal.SizeOf(typeof(FileInfoRecord));
                }

                this.Items = fileInfos.AsReadOnly();
            }

            /// <summary>
            /// Covers the header and its single inline record only. Larger lists need more buffer
            /// than this.
            /// </summary>
            public int GetSize()
            {
                return Marshal.SizeOf(typeof(FileInfoListHeader));
            }
        }

        /// <summary>
        /// Flags, a name descriptor whose offset is measured from the list buffer's start,
        /// attributes, size and timestamp, laid out in this field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FindFileRecord : INativeReadable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirectory;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
            public NativeString Name;
            public CoveNativeSafe.winioctl.FILE_ATTRIBUTE_FLAGS Attributes;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSystem;
            public ulong Size;
            public ulong Timestamp;

            public void Read(nint pointer)
            {
                this = (FindFileRecord)Marshal.PtrToStructure(pointer, typeof(FindFileRecord));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<FindFileRecord>(this);
            }
        }

        public struct FoundFile
        {
            public bool IsDirectory;
            public bool IsHidden;
            public string Name;
            public CoveNativeSafe.winioctl.FILE_ATTRIBUTE_FLAGS Attributes;
            public bool IsSystem;
            public ulong Size;
            public ulong Timestamp;

            /// <summary>
            /// Reads the record at recordPointer and resolves Name against pointer, the list start.
            /// An empty descriptor or a zero offset leaves Name null.
            /// </summary>
            public void Load(nint pointer, nint recordPointer)
            {
                FindFileRecord find = (FindFileRecord)Marshal.PtrToStructure(recordPointer, typeof(FindFileRecord));
                if (find.Name.Length > 0 && find.Name.Offset > 0)
                    this.Name = find.Name.GetString(pointer);

                this.IsDirectory = find.IsDirectory;
                this.IsHidden = find.IsHidden;
                this.Attributes = find.Attributes;
                this.IsSystem = find.IsSystem;
                this.Size = find.Size;
                this.Timestamp = find.Timestamp;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct FlagRecord : INativeWritable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<FlagRecord>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf<FlagRecord>(this);
            }
        }

        /// <summary>
        /// Same scheme as FileInfoList: a size-checked header ending in one inline record, followed
        /// by Count records at a fixed stride.
        /// </summary>
        internal struct FindFileList : INativeReadable
        {
            public bool IsValid;
            public bool IsComplete;
            public bool HasMore;
            public IEnumerable<FoundFile> Files;

            public unsafe void Read(nint pointer)
            {
                FindFileListHeader header = (FindFileListHeader)Marshal.PtrToStructure(pointer, typeof(FindFileListHeader));

                // Rejects a buffer whose record size differs from this layout before any field is
                // set.
                if (header.Size != Marshal.SizeOf(typeof(FindFileRecord)))
                    throw new ArgumentException("Incorrect find file size.");

                this.IsValid = header.IsValid;
                this.IsComplete = header.IsComplete;
                this.HasMore = header.HasMore;

                // The first record begins one FindFileRecord size before the end of the header,
                // where the inline Files slot sits. Later records follow at that same stride.
                byte* finds = (byte*)pointer;
                finds = finds + Marshal.SizeOf(typeof(FindFileListHeader));
                finds = finds - Marshal.SizeOf(typeof(FindFileRecord));

                var foundFiles = new List<FoundFile>();
                for (int i = 0; i < header.Count; i++)
                {
                    FoundFile find = default(FoundFile);
                    find.Load(pointer, (IntPtr)finds);
                    foundFiles.Add(find);
                    finds = finds + Marshal.SizeOf(typeof(FindFileRecord));
                }

                this.Files = foundFiles.AsReadOnly();
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(FindFileListHeader));
            }
        }

        /// <summary>
        /// Two uints and a one-byte flag, padded to 12 bytes. Write stamps Length with that size,
        /// replacing any caller value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct CountedFlagRecord : INativeWritable
        {
            public uint Length;
            public uint Count;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;

            public void Write(nint pointer)
            {
                Length = (uint)Marshal.SizeOf(typeof(CountedFlagRecord));
                Marshal.StructureToPtr<CountedFlagRecord>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(CountedFlagRecord));
            }
        }

        /// <summary>
        /// Managed source that is never marshaled itself. Write builds a StringPairHeader followed
        /// by both strings. FirstLength and SecondLength are copied as given and are separate from
        /// the byte lengths Write stores in the descriptors.
        /// </summary>
        public struct StringPairRecord : INativeWritable
        {
            public bool IsEnabled;
            public string First;
            public ushort FirstLength;
            public string Second;
            public ushort SecondLength;

            public void Write(IntPtr pointer)
            {
                StringPairHeader header = default(StringPairHeader);
                // StringPairHeader marshals to 32 bytes: Size 0, IsEnabled 4, First 8–15,
                // FirstLength 16, Second 20–27, SecondLength 28, padded to 32.
                header.Size = Marshal.SizeOf(typeof(StringPairHeader));
                header.IsEnabled = this.IsEnabled;
                header.SecondLength = this.SecondLength;
                header.FirstLength = this.FirstLength;

                // The text goes right after the header, with First before Second. Example: First
                // "ab" and Second "c" give First at offset 32 with length 4, and Second at offset
                // 36 with length 2, for a 38-byte total.
                int offset = Marshal.SizeOf(typeof(StringPairHeader));
                IntPtr freePointer = pointer + offset;

                byte[] buffer = Encoding.Unicode.GetBytes(this.First);
                Marshal.Copy(buffer, 0, freePointer, buffer.Length);
                header.First.Offset = (uint)offset;
                header.First.Length = (uint)buffer.Length;
                offset += buffer.Length;
                freePointer += buffer.Length;

                buffer = Encoding.Unicode.GetBytes(this.Second);
                Marshal.Copy(buffer, 0, freePointer, buffer.Length);
                header.Second.Offset = (uint)offset;
                header.Second.Length = (uint)buffer.Length;

                // The header is copied in last because its descriptor offsets are only known after
                // both strings have been placed.
                Marshal.StructureToPtr<StringPairHeader>(header, pointer, false);
            }

            public int GetSize()
            {
                // Must match the bytes Write touches, so both strings are counted in UTF-16. A
                // null First or Second throws ArgumentNullException.
                return Marshal.SizeOf(typeof(StringPairHeader)) + Encoding.Unicode.GetByteCount(this.First) + Encoding.Unicode.GetByteCount(this.Second);
            }
        }

        /// <summary>
        /// Holds the int-based ObjectFlags value, so the marshaled record is 4 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AttributeRecord : INativeWritable
        {
            public ObjectFlags Flags;

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<AttributeRecord>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(AttributeRecord));
            }
        }

        /// <summary>
        /// Writes a 24-byte NamedBlobHeader followed by the name's UTF-16 bytes and then the raw
        /// data. Both descriptors hold offsets measured from pointer.
        /// </summary>
        public struct NamedBlobRecord : INativeWritable
        {
            public ItemKind Kind;
            public string Name;
            public byte[] Data;

            public void Write(IntPtr pointer)
            {
                NamedBlobHeader header = default(NamedBlobHeader);
                header.Size = (uint)Marshal.SizeOf(typeof(NamedBlobHeader));
                header.Kind = this.Kind;

                int offset = Marshal.SizeOf(typeof(NamedBlobHeader));
                IntPtr freePointer = pointer + offset;

                // A null Name yields a zero descriptor. An empty string still gets an offset of 24
                // with length 0.
                if (this.Name != null)
                {
                    byte[] buffer = Encoding.Unicode.GetBytes(this.Name);
                    Marshal.Copy(buffer, 0, freePointer, buffer.Length);
                    header.Name.Offset = (uint)offset;
                    header.Name.Length = (uint)buffer.Length;
                    offset += buffer.Length;
                    freePointer += buffer.Length;
                }
                else
                {
                    header.Name.Offset = 0;
                    header.Name.Length = 0;
                }

                // Data is placed right after the name. Example: Name "x" and 3 data bytes give
                // Name at offset 24 with length 2 and Data at offset 26 with length 3, for 29
                // bytes. Null or empty Data yields a zero descriptor.
                if (this.Data != null && this.Data.Length != 0)
                {
                    byte[] data = this.Data;
                    Marshal.Copy(data, 0, freePointer, data.Length);
                    header.Data.Offset = (uint)offset;
                    header.Data.Length = (uint)data.Length;
                }
                else
                {
                    header.Data.Offset = 0;
                    header.Data.Length = 0;
                }

                Marshal.StructureToPtr<NamedBlobHeader>(header, pointer, false);
            }

            /// <summary>
            /// Follows the same null and empty rules as Write, so the count matches what Write
            /// copies.
            /// </summary>
            public int GetSize()
            {
                int size = Marshal.SizeOf(typeof(NamedBlobHeader));
                if (this.Name != null)
                    size += Encoding.Unicode.GetByteCount(this.Name);
                if (this.Data != null && this.Data.Length != 0)
                    size += this.Data.Length;
                return size;
            }
        }

        /// <summary>
        /// One variable-length entry: an IncompleteFileHeader followed by Count alias descriptors.
        /// All text offsets are measured from the entry's own start. Size holds the entry's full
        /// byte length, which IncompleteFileList uses to step to the next entry.
        /// </summary>
        public struct IncompleteFile : INativeReadable
        {
            public uint Size;
            public bool IsComplete;
            public uint Hash;
            public string Path;
            public IEnumerable<string> Aliases;

            public void Read(IntPtr pointer)
            {
                IncompleteFileHeader header = (IncompleteFileHeader)Marshal.PtrToStructure(pointer, typeof(IncompleteFileHeader));
                // TotalSize must equal the marshaled header size, which is 28 bytes because the
                // unmarked IsComplete marshals as a four-byte BOOL. A mismatch throws
                // ArgumentException.
                if (header.TotalSize != Marshal.SizeOf(typeof(IncompleteFileHeader)))
                    throw new ArgumentException("Incorrect incomplete file size.");

                this.Size = header.Size;
                this.IsComplete = header.IsComplete;
                this.Hash = header.Hash;
                // Path is read without a zero check, so an empty descriptor gives an empty string
                // rather than null.
                this.Path = header.Path.GetString(pointer);

                var aliases = new List<string>((int)header.Count);
                // The alias descriptors begin immediately after the header at 8-byte steps. Each
                // one resolves against pointer, the entry start.
                IntPtr current = pointer + Marshal.SizeOf(typeof(IncompleteFileHeader));
                for (int i = 0; i < header.Count; i++)
                {
                    NativeString alias = (NativeString)Marshal.PtrToStructure(current, typeof(NativeString));
                    aliases.Add(alias.GetString(pointer));
                    current += Marshal.SizeOf(typeof(NativeString));
                }

                this.Aliases = aliases.ToArray();
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(IncompleteFileHeader));
            }

            /// <summary>
            /// Compares Path with ordinal case-insensitive rules, then the number of aliases, then
            /// Hash. Alias text, Size and IsComplete are not compared, and this method does not
            /// override object.Equals. A null other.Path throws NullReferenceException.
            /// </summary>
            public bool Equals(IncompleteFile other)
            {
                if (other.Path.Equals(this.Path, StringComparison.OrdinalIgnoreCase) && other.Aliases.Count() == this.Aliases.Count() && other.Hash == this.Hash)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Buffer layout: a four-byte entry count followed by that many variable-length
        /// IncompleteFile entries, each of which carries its own length.
        /// </summary>
        public struct IncompleteFileList : INativeReadable
        {
            public IEnumerable<IncompleteFile> Files;

            public void Read(IntPtr pointer)
            {
                // The count is decoded in the machine's byte order, since BitConverter follows the
                // host's endianness.
                byte[] countBytes = new byte[4];
                Marshal.Copy(pointer, countBytes, 0, 4);
                int count = BitConverter.ToInt32(countBytes, 0);
                IntPtr current = pointer + 4;

                var files = new List<IncompleteFile>(count);
                for (int i = 0; i < count; i++)
                {
                    IncompleteFile file = default(IncompleteFile);
                    file.Read(current);
                    files.Add(file);
                    // Steps by the entry's reported Size. Example: a count of 2 with a first entry
                    // Size of 60 puts the second entry at pointer+4+60.
                    current += (int)file.Size;
                }

                this.Files = files.ToArray();
            }

            public int GetSize()
            {
                // Room for the count prefix plus one entry header.
                return Marshal.SizeOf(typeof(IncompleteFileHeader)) + 4;
            }
        }

        /// <summary>
        /// Writes a 24-byte NamedRecordHeader followed by the name's UTF-16 bytes. A null Name
        /// leaves a zero descriptor and adds nothing.
        /// </summary>
        public struct NamedRecord : INativeWritable
        {
            public uint Flags;
            public long Position;
            public string Name;

            public void Write(IntPtr pointer)
            {
                NamedRecordHeader header = default(NamedRecordHeader);
                // Layout: Size at 0, Flags at 4, Position aligned at 8 and the Name descriptor at
                // 16–23, so the name text starts at offset 24.
                header.Size = (uint)Marshal.SizeOf(typeof(NamedRecordHeader));
                header.Flags = this.Flags;
                header.Position = this.Position;

                int offset = Marshal.SizeOf(typeof(NamedRecordHeader));
                IntPtr freePointer = pointer + offset;

                if (this.Name != null)
                {
                    byte[] buffer = Encoding.Unicode.GetBytes(this.Name);
                    Marshal.Copy(buffer, 0, freePointer, buffer.Length);
                    header.Name.Offset = (uint)offset;
                    header.Name.Length = (uint)buffer.Length;
                }
                else
                {
                    header.Name.Offset = 0;
                    header.Name.Length = 0;
                }

                Marshal.StructureToPtr<NamedRecordHeader>(header, pointer, false);
            }

            public int GetSize()
            {
                int size = Marshal.SizeOf(typeof(NamedRecordHeader));
                if (this.Name != null)
                    size += Encoding.Unicode.GetByteCount(this.Name);
                return size;
            }
        }

        /// <summary>
        /// A single Guid, so the input record is 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IdentityRecord : INativeWritable
        {
            public Guid Id;

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<IdentityRecord>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(IdentityRecord));
            }
        }

        /// <summary>
        /// Reads a 32-byte NamedEntryHeader: the flag, padding to 8, a 16-byte Range, and the Name
        /// descriptor at 24.
        /// </summary>
        public struct NamedEntry : INativeReadable
        {
            public bool IsActive;
            public Range Range;
            public string Name;

            public void Read(nint pointer)
            {
                NamedEntryHeader header = (NamedEntryHeader)Marshal.PtrToStructure(pointer, typeof(NamedEntryHeader));
                this.IsActive = header.IsActive;
                this.Range = header.Range;
                // Resolves against pointer, which is this entry's own header. Name offsets are
                // therefore measured from the entry, not from the list. There is no zero check, so
                // an empty descriptor yields an empty string.
                this.Name = header.Name.GetString(pointer);
            }

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(NamedEntryHeader));
            }
        }

        /// <summary>
        /// Parses an 8-byte header holding Count and IsComplete, followed by Count NamedEntry
        /// headers.
        /// </summary>
        public struct NamedEntryList : INativeReadable
        {
            public uint Count;
            public bool IsComplete;
            public IEnumerable<NamedEntry> Entries;

            public void Read(nint pointer)
            {
                NamedEntryListHeader header = (NamedEntryListHeader)Marshal.PtrToStructure(pointer, typeof(NamedEntryListHeader));
                this.Count = header.Count;
                this.IsComplete = header.IsComplete;

                var entries = new List<NamedEntry>((int)this.Count);
                // Entries start right after the header and step by NamedEntry.GetSize, which is 32
                // bytes. Example: entry 0 sits at pointer+8 and entry 1 at pointer+40.
                nint current = HexFormatter.Add(pointer, Marshal.SizeOf(typeof(NamedEntryListHeader)));
                for (int i = 0; i < this.Count; i++)
                {
                    NamedEntry entry = default(NamedEntry);
                    entry.Read(current);
                    entries.Add(entry);
                    current = HexFormatter.Add(current, entry.GetSize());
                }

                this.Entries = entries.ToArray();
            }

            public int GetSize()
            {
                // Reserves 131072 bytes beyond the header as the buffer size for this reply.
                return Marshal.SizeOf(typeof(NamedEntryListHeader)) + 131072;
            }
        }

        /// <summary>
        /// PathSet serializes this entry in two places: a fixed PathEntryHeader in the header array
        /// and the name bytes in a separate name area. That is why header and name are written by
        /// separate methods.
        /// </summary>
        public struct PathEntry
        {
            public string Path;
            public ulong Size;
            public bool IsDirectory;
            public bool IsHidden;

            public void WriteHeader(IntPtr basePointer, nint pointer, IntPtr namePointer)
            {
                PathEntryHeader header = default(PathEntryHeader);
                header.Size = this.Size;
                header.IsHidden = this.IsHidden;
                header.IsDirectory = this.IsDirectory;

                // The name offset is the distance from the PathSet buffer start to this entry's
                // name, stored as a uint in the descriptor.
                long offset = namePointer.ToInt64() - basePointer.ToInt64();
                // A null Path leaves the descriptor zeroed, and GetNameSize then reports 0 so no
                // name space is reserved.
                if (this.Path != null)
                {
                    int pathSize = Encoding.Unicode.GetByteCount(this.Path);
                    header.Path.Offset = (uint)offset;
                    header.Path.Length = (uint)pathSize;
                }

                Marshal.StructureToPtr<PathEntryHeader>(header, pointer, false);
            }

            public void WriteName(nint pointer)
            {
                if (this.Path != null)
                {
                    byte[] buffer = Encoding.Unicode.GetBytes(this.Path);
                    Marshal.Copy(buffer, 0, pointer, buffer.Length);
                }
            }

            public int GetHeaderSize()
            {
                return Marshal.SizeOf(typeof(PathEntryHeader));
            }

            public int GetNameSize()
            {
                // Treats null as empty so that the size matches WriteName, which writes nothing
                // for a null Path.
                return Encoding.Unicode.GetByteCount(this.Path ?? "");
            }
        }

        /// <summary>
        /// Layout: an EntryArrayHeader holding Id and Count, then Count 24-byte PathEntryHeaders,
        /// then every name's UTF-16 bytes packed back to back. All descriptor offsets are measured
        /// from the start of the buffer.
        /// </summary>
        public struct PathSet : INativeWritable
        {
            public Guid Id;
            public IEnumerable<PathEntry> Paths;

            public void Write(IntPtr pointer)
            {
                nint basePointer = pointer;
                // A null Paths becomes empty, so Count is written as 0 and the loops below do
                // nothing.
                if (this.Paths == null)
                    this.Paths = new PathEntry[0];

                EntryArrayHeader header = default(EntryArrayHeader);
                header.Count = (uint)this.Paths.Count();
                header.Id = this.Id;
                Marshal.StructureToPtr<EntryArrayHeader>(header, pointer, false);

                // The entry headers begin at the offset of the inline Limits slot, which is 24
                // with default alignment. The 16-byte Id and 4-byte Count are followed by padding
                // because PathEntryHeader contains a ulong.
                pointer = HexFormatter.Add(pointer, Marshal.OffsetOf(typeof(EntryArrayHeader), nameof(EntryArrayHeader.Limits)));
                IntPtr namesStart = new IntPtr(pointer.ToInt64());

                // First pass: adding every header size finds where the name area starts, directly
                // after the last header.
                foreach (var entry in this.Paths)
                    namesStart = HexFormatter.Add(namesStart, entry.GetHeaderSize());

                nint namePointer = new IntPtr(namesStart.ToInt64());

                // Second pass: writes each header with the address its name will occupy, advancing
                // the name address by each entry's name size in the same order.
                foreach (var entry in this.Paths)
                {
                    entry.WriteHeader(basePointer, pointer, namePointer);
                    pointer = HexFormatter.Add(pointer, entry.GetHeaderSize());
                    namePointer = HexFormatter.Add(namePointer, entry.GetNameSize());
                }

                // Third pass writes the names in the same order. Paths is enumerated four times,
                // so it must yield the same entries in the same order each time. Example: paths
                // "a" and "b" give headers at 24 and 48 and names at offsets 72 and 74.
                namePointer = namesStart;
                foreach (var entry in this.Paths)
                {
                    entry.WriteName(namePointer);
                    namePointer = HexFormatter.Add(namePointer, entry.GetNameSize());
                }
            }

            /// <summary>
            /// Counts the full marshaled EntryArrayHeader, including its inline slot, plus each
            /// entry's header size and name bytes.
            /// </summary>
            public int GetSize()
            {
                int packedSize = Marshal.SizeOf(typeof(EntryArrayHeader));
                if (this.Paths != null)
                {
                    foreach (var entry in this.Paths)
                    {
                        packedSize += entry.GetHeaderSize();
                        packedSize += entry.GetNameSize();
                    }
                }
                return packedSize;
            }
        }

        /// <summary>
        /// One-byte output record holding a single flag.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct MarkerRecord : INativeReadable
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSet;

            public void Read(nint pointer)
            {
                this = (MarkerRecord)Marshal.PtrToStructure(pointer, typeof(MarkerRecord));
            }

            public int GetSize()
            {
                return Marshal.SizeOf<MarkerRecord>(this);
            }
        }

        /// <summary>
        /// Two ints, so 8 bytes. This differs from Range, which uses ulong bounds.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct RangeRecord : INativeWritable
        {
            public int Start;
            public int End;

            public int GetSize()
            {
                return Marshal.SizeOf<RangeRecord>(this);
            }

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<RangeRecord>(this, pointer, false);
            }
        }

        /// <summary>
        /// Writes a 32-byte AliasHeader, then Name in upper case, then Alias, each placed by
        /// NativeString.Pack with offsets measured from pointer. A null string leaves its
        /// descriptor zero.
        /// </summary>
        public struct AliasEntry : INativeWritable
        {
            public Guid Id;
            public string Name;
            public string Alias;

            public int GetSize()
            {
                // Treats null as empty so the count matches Write, which skips null strings.
                return Marshal.SizeOf(typeof(AliasHeader)) + Encoding.Unicode.GetByteCount(this.Name ?? "") + Encoding.Unicode.GetByteCount(this.Alias ?? "");
            }

            public unsafe void Write(nint pointer)
            {
                AliasHeader header = default(AliasHeader);
                header.Id = this.Id;

                byte* freePointer = (byte*)pointer + Marshal.SizeOf(typeof(AliasHeader));

                // Name is packed before Alias, so the Alias offset follows the name bytes.
                // Example: Name "ab" and Alias "c" give Name at offset 32 with length 4, and Alias
                // at offset 36 with length 2.
                if (this.Name != null)
                    header.Name = NativeString.Pack((byte*)pointer, ref freePointer, this.Name.ToUpperInvariant());

                if (this.Alias != null)
                    header.Alias = NativeString.Pack((byte*)pointer, ref freePointer, this.Alias);

                Marshal.StructureToPtr<AliasHeader>(header, pointer, false);
            }
        }

        /// <summary>
        /// Same encoding as AliasEntry, but the result is stored as an AliasTargetHeader.
        /// </summary>
        public struct AliasTarget : INativeWritable
        {
            public Guid Id;
            public string Name;
            public string Alias;

            public int GetSize()
            {
                return Marshal.SizeOf(typeof(AliasTargetHeader)) + Encoding.Unicode.GetByteCount(this.Name ?? "") + Encoding.Unicode.GetByteCount(this.Alias ?? "");
            }

            public unsafe void Write(nint pointer)
            {
                AliasTargetHeader header = default(AliasTargetHeader);
                header.Id = this.Id;

                // Free space begins after the AliasHeader size. AliasHeader has the same fields as
                // AliasTargetHeader, so both are 32 bytes.
                byte* freePointer = (byte*)pointer + Marshal.SizeOf(typeof(AliasHeader));

                if (this.Name != null)
                    header.Name = NativeString.Pack((byte*)pointer, ref freePointer, this.Name.ToUpperInvariant());

                if (this.Alias != null)
                    header.Alias = NativeString.Pack((byte*)pointer, ref freePointer, this.Alias);

                Marshal.StructureToPtr<AliasTargetHeader>(header, pointer, false);
            }
        }

        public struct ChildEntry
        {
            public Guid Id;
            public string Path;

            /// <summary>
            /// Reads a 24-byte ChildEntryHeader at pointer and resolves Path against buffer, the
            /// separate string area. It returns the header size so the caller can advance to the
            /// next header.
            /// </summary>
            public int Load(nint pointer, nint buffer)
            {
                ChildEntryHeader header = Marshal.PtrToStructure<ChildEntryHeader>(pointer);
                this.Id = header.Id;
                this.Path = header.Path.GetString(buffer);
                return Marshal.SizeOf<ChildEntryHeader>();
            }
        }

        public struct ParentEntry
        {
            public string Path;
            public bool IsActive;
            public bool IsHidden;
            public bool IsSystem;
            public nint Handle;
            public long Size;
            public List<ChildEntry> Children;

            /// <summary>
            /// Reads a ParentEntryHeader and then its Count child headers, which follow it
            /// directly. Strings resolve against buffer, and the return value is the total number
            /// of bytes consumed.
            /// </summary>
            public int Load(nint pointer, nint buffer)
            {
                ParentEntryHeader header = Marshal.PtrToStructure<ParentEntryHeader>(pointer);
                this.Path = header.Path.GetString(buffer);
                this.IsActive = header.IsActive;
                this.IsHidden = header.IsHidden;
                this.IsSystem = header.IsSystem;
                this.Handle = header.Handle;
                this.Size = header.Size;

                // Children start right after the parent header. In a 64-bit process the parent
                // header is 40 bytes, so two children give a return value of 40 + 2×24 = 88.
                int offset = Marshal.SizeOf<ParentEntryHeader>();
                this.Children = new List<ChildEntry>();
                for (int i = 0; i < header.Count; i++)
                {
                    ChildEntry child = default(ChildEntry);
                    offset += child.Load(HexFormatter.Add(pointer, offset), buffer);
                    this.Children.Add(child);
                }

                return offset;
            }

            /// <summary>
            /// Covers the parent header alone. Load's return value also includes the children.
            /// </summary>
            public int GetSize()
            {
                return Marshal.SizeOf<ParentEntryHeader>();
            }
        }

        public struct ContainerList : INativeReadable
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
            public List<ParentEntry> Parents;

            /// <summary>
            /// Entries start after the 24-byte header, and every string resolves against
            /// pointer+Offset. Each parent's Load returns the bytes it used, so the next parent
            /// begins after the previous parent's children. Example: a first parent with two
            /// children occupies 24–111, and the second parent starts at 112.
            /// </summary>
            public void Read(nint pointer)
            {
                ContainerListHeader header = Marshal.PtrToStructure<ContainerListHeader>(pointer);
                this.Count = header.Count;
                this.Offset = header.Offset;
                this.Capacity = header.Capacity;
                this.Parents = new List<ParentEntry>();

                int offset = GetSize();
                // Casting i to uint allows the comparison with the ulong Count.
                for (int i = 0; (uint)i < this.Count; i++)
                {
                    ParentEntry parent = default(ParentEntry);
                    offset += parent.Load(HexFormatter.Add(pointer, offset), HexFormatter.Add(pointer, (long)this.Offset));
                    this.Parents.Add(parent);
                }
            }

            public int GetSize()
            {
                return Marshal.SizeOf<ContainerListHeader>();
            }
        }

        /// <summary>
        /// A single Guid, so the input record is 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct IdHeader : INativeWritable
        {
            public Guid Id;

            public void Write(nint pointer)
            {
                Marshal.StructureToPtr<IdHeader>(this, pointer, false);
            }

            public int GetSize()
            {
                return Marshal.SizeOf<IdHeader>();
            }
        }

        public struct LinkEntry
        {
            public Guid Id;
            public Guid ParentId;
            public Guid TargetId;
            public bool IsDirectory;
            public string Name;

            /// <summary>
            /// Reads a 60-byte LinkHeader (three Guids, a one-byte flag padded to 52, and a Name
            /// descriptor), resolves Name against buffer, and returns 60 as the stride.
            /// </summary>
            public int Load(nint pointer, nint buffer)
            {
                LinkHeader header = Marshal.PtrToStructure<LinkHeader>(pointer);
                this.Id = header.Id;
                this.ParentId = header.ParentId;
                this.TargetId = header.TargetId;
                this.IsDirectory = header.IsDirectory;
                this.Name = header.Name.GetString(buffer);
                return Marshal.SizeOf<LinkHeader>();
            }

            public int GetSize()
            {
                return Marshal.SizeOf<LinkHeader>();
            }
        }

        public struct LinkList : INativeReadable
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
            public List<LinkEntry> Links;

            /// <summary>
            /// Same scheme as ContainerList: a 24-byte header, then Count fixed 60-byte
            /// LinkHeaders, with names resolved against pointer+Offset.
            /// </summary>
            public void Read(nint pointer)
            {
                LinkListHeader header = Marshal.PtrToStructure<LinkListHeader>(pointer);
                this.Count = header.Count;
                this.Offset = header.Offset;
                this.Capacity = header.Capacity;
                this.Links = new List<LinkEntry>();

                int offset = GetSize();
                for (int i = 0; (uint)i < this.Count; i++)
                {
                    LinkEntry link = default(LinkEntry);
                    offset += link.Load(HexFormatter.Add(pointer, offset), HexFormatter.Add(pointer, (long)this.Offset));
                    this.Links.Add(link);
                }
            }

            public int GetSize()
            {
                return Marshal.SizeOf<LinkListHeader>();
            }
        }

        public struct EVENT_GET_POOL_PART_OUTPUT
        {
            public Guid Id;
            public Guid ParentId;
            public uint Size;
            public bool IsActive;
            public bool IsReadOnly;
            public bool IsLocked;
            public Guid Token;
            public bool IsDefault;
            public ulong Capacity;
            public string Name;
            public string Path;

            /// <summary>
            /// Reads an 88-byte PoolPartOutputHeader and resolves Name and Path against buffer
            /// without zero checks. It returns 88 so the list can step to the next header.
            /// </summary>
            public int Load(nint pointer, nint buffer)
            {
                PoolPartOutputHeader header = Marshal.PtrToStructure<PoolPartOutputHeader>(pointer);
                this.Id = header.Id;
                this.ParentId = header.ParentId;
                this.Size = header.Size;
                this.IsActive = header.IsActive;
                this.IsReadOnly = header.IsReadOnly;
                this.IsLocked = header.IsLocked;
                this.Token = header.Token;
                this.IsDefault = header.IsDefault;
                this.Capacity = header.Capacity;
                this.Name = header.Name.GetString(buffer);
                this.Path = header.Path.GetString(buffer);
                return Marshal.SizeOf<PoolPartOutputHeader>();
            }

            public int GetSize()
            {
                return Marshal.SizeOf<PoolPartOutputHeader>();
            }
        }

        public struct PoolPartOutputList : INativeReadable
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
            public List<EVENT_GET_POOL_PART_OUTPUT> Parts;

            /// <summary>
            /// Parts start after the 24-byte header at 88-byte steps, with strings resolved against
            /// pointer+Offset. Example: part 1 sits at pointer+112.
            /// </summary>
            public void Read(nint pointer)
            {
                PoolPartListHeader header = Marshal.PtrToStructure<PoolPartListHeader>(pointer);
                this.Count = header.Count;
                this.Offset = header.Offset;
                this.Capacity = header.Capacity;
                this.Parts = new List<EVENT_GET_POOL_PART_OUTPUT>();

                int offset = GetSize();
                for (int i = 0; (uint)i < this.Count; i++)
                {
                    EVENT_GET_POOL_PART_OUTPUT part = default(EVENT_GET_POOL_PART_OUTPUT);
                    offset += part.Load(HexFormatter.Add(pointer, offset), HexFormatter.Add(pointer, (long)this.Offset));
                    this.Parts.Add(part);
                }
            }

            public int GetSize()
            {
                return Marshal.SizeOf<PoolPartListHeader>();
            }
        }

        /// <summary>
        /// Written by StringPairRecord in 32 bytes: Size, IsEnabled at 4, First at 8, FirstLength
        /// at 16, Second at 20 and SecondLength at 28.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct StringPairHeader
        {
            public int Size;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsEnabled;
            public NativeString First;
            public ushort FirstLength;
            public NativeString Second;
            public ushort SecondLength;
        }

        /// <summary>
        /// The one-element Limits array marks where the contiguous PathEntryHeaders begin. PathSet
        /// writes the first entry header over this slot.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct EntryArrayHeader
        {
            public Guid Id;
            public uint Count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public PathEntryHeader[] Limits;
        }

        /// <summary>
        /// A combinable bit set. All, at -1, sets every bit of the int.
        /// </summary>
        [Flags]
        public enum ObjectFlags : int
        {
            All = -1,
            None = 0,
            ReadOnly = 1,
            Hidden = 2,
            System = 4,
            Directory = 8,
            Archive = 16,
            Device = 32,
            Normal = 64,
            Temporary = 128,
        }

        /// <summary>
        /// Stored in NamedBlobHeader as a four-byte int.
        /// </summary>
        public enum ItemKind : int
        {
            None = 0,
            Volume = 1,
            Directory = 2,
            File = 3,
            Link = 4,
            Pool = 5,
            Part = 6,
            Stream = 7,
            Attribute = 8,
            Security = 9,
            Extended = 10,
            Reserved = 11,
        }

        /// <summary>
        /// 24 bytes: Size at 0, Kind at 4, the Name descriptor at 8 and the Data descriptor at 16.
        /// The text and bytes follow directly after.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NamedBlobHeader
        {
            public uint Size;
            public ItemKind Kind;
            public NativeString Name;
            public NativeByteArray Data;
        }

        /// <summary>
        /// IsComplete has no MarshalAs, so it marshals as a four-byte BOOL. That gives offsets 0,
        /// 4, 8, 12, 16 and 24 and a 28-byte header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct IncompleteFileHeader
        {
            public uint TotalSize;
            public uint Size;
            public bool IsComplete;
            public uint Hash;
            public NativeString Path;
            public uint Count;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct NamedRecordHeader
        {
            public uint Size;
            public uint Flags;
            public long Position;
            public NativeString Name;
        }

        /// <summary>
        /// 60 bytes: three Guids (0–47), IsDirectory at 48, and the Name descriptor aligned to 52.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LinkHeader
        {
            public Guid Id;
            public Guid ParentId;
            public Guid TargetId;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirectory;
            public NativeString Name;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct LinkListHeader
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
        }

        /// <summary>
        /// 88 bytes: the Guids at 0 and 16, Size at 32, three flags at 36–38, Token at 40,
        /// IsDefault at 56, Capacity aligned to 64, then Name at 72 and Path at 80.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PoolPartOutputHeader
        {
            public Guid Id;
            public Guid ParentId;
            public uint Size;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsActive;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsReadOnly;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsLocked;
            public Guid Token;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDefault;
            public ulong Capacity;
            public NativeString Name;
            public NativeString Path;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PoolPartListHeader
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
        }

        /// <summary>
        /// Two ulong bounds, 16 bytes with 8-byte alignment.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct Range
        {
            public ulong Start;
            public ulong End;
        }

        /// <summary>
        /// 32 bytes: IsActive at 0, Range aligned to 8, and the Name descriptor at 24.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NamedEntryHeader
        {
            [MarshalAs(UnmanagedType.U1)]
            public bool IsActive;
            public Range Range;
            public NativeString Name;
        }

        /// <summary>
        /// Size is checked against the PoolPartRecord size, and Count gives the number of records.
        /// The one-element PoolParts array marks where the first record begins.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct PoolPartsHeader
        {
            public uint Size;
            public uint Version;
            public uint Count;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public PoolPartRecord[] PoolParts;
        }

        /// <summary>
        /// Count followed by a one-byte flag, padded to 8 bytes. Entries begin right after it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct NamedEntryListHeader
        {
            public uint Count;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsComplete;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AliasHeader
        {
            public Guid Id;
            public NativeString Name;
            public NativeString Alias;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct AliasTargetHeader
        {
            public Guid Id;
            public NativeString Name;
            public NativeString Alias;
        }

        /// <summary>
        /// Size holds the record size, Count the number of records, and the inline one-element
        /// Items array is the slot where the record sequence starts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct FileInfoListHeader
        {
            public uint Size;
            public uint Reserved;
            public uint Count;
            public Guid Id;
            public uint Total;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsValid;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsComplete;
            [MarshalAs(UnmanagedType.U1)]
            public bool HasMore;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public FileInfoRecord[] Items;
        }

        /// <summary>
        /// 24 bytes: a Guid, then a Path descriptor measured from the container list's string area.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ChildEntryHeader
        {
            public Guid Id;
            public NativeString Path;
        }

        /// <summary>
        /// 24 bytes: the Path descriptor at 0, Size at 8, and two one-byte flags at 16–17 padded to
        /// 24.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct PathEntryHeader
        {
            public NativeString Path;
            public ulong Size;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsDirectory;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
        }

        /// <summary>
        /// In a 64-bit process this is 40 bytes: Path at 0, three flags at 8–10, Handle aligned to
        /// 16, Size at 24 and Count at 32. Count is the number of ChildEntryHeaders that follow.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ParentEntryHeader
        {
            public NativeString Path;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsActive;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsHidden;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsSystem;
            public nint Handle;
            public long Size;
            public uint Count;
        }

        /// <summary>
        /// Size holds the FindFileRecord size, Count the number of records, and the inline Files
        /// slot is where the record sequence starts.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct FindFileListHeader
        {
            public uint Size;
            public uint Reserved;
            public uint Count;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsValid;
            [MarshalAs(UnmanagedType.U1)]
            public bool IsComplete;
            [MarshalAs(UnmanagedType.U1)]
            public bool HasMore;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public FindFileRecord[] Files;
        }

        /// <summary>
        /// Three ulongs in 24 bytes. Entries follow directly, and Offset locates the string area
        /// relative to the buffer start.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ContainerListHeader
        {
            public ulong Count;
            public ulong Offset;
            public ulong Capacity;
        }
    }
}
