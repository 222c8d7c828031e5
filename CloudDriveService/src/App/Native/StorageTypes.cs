namespace App.Native
{
    /// <summary>
    /// Groups the native structures of a storage query reply with the control codes and identifiers
    /// built once in the static constructor. Every field here is static readonly, so it is set only
    /// there.
    /// </summary>
    internal sealed class StorageTypes
    {
        // Constructs
        public struct StorageQueryResult : INativeHeader
        {
            // Prop - Fields
            public StorageTypes.NativeRecordInfo Info;
            public ulong Flags;
            public StorageTypes.NativeIndexEntry IndexEntry;
            public StorageTypes.NativeGuidEntry GuidEntry;
            public StorageTypes.NativeRootEntry RootEntry;


            // Event/Method
            public void Load(nint pointer)
            {
                // The pointer must cover the header, the index entry and the root entry at
                // IndexEntry.Offset, because no length is checked. Only Info and Flags are copied
                // from the header.
                StorageTypes.NativeHeaderRaw header = (StorageTypes.NativeHeaderRaw)(System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(StorageTypes.NativeHeaderRaw)));
                Info = header.Info;
                Flags = header.Flags;
                // Entries start where the Reserved placeholder starts, not after the padded
                // header. With sequential layout, NativeRecordInfo takes 24 bytes and Flags ends
                // at 32. The one Reserved byte is then padded to 40 for ulong alignment, so 40 - 8
                // = 32.
                nint entryPointer = NativeMemory.Add(pointer, (checked(GetHeaderSize() - 8)));
                // IndexEntry and GuidEntry are read from the same address, so they overlay each
                // other and share their leading Offset and Kind fields.
                IndexEntry = (StorageTypes.NativeIndexEntry)(System.Runtime.InteropServices.Marshal.PtrToStructure(entryPointer, typeof(StorageTypes.NativeIndexEntry)));
                GuidEntry = (StorageTypes.NativeGuidEntry)(System.Runtime.InteropServices.Marshal.PtrToStructure(entryPointer, typeof(StorageTypes.NativeGuidEntry)));
                // The root entry lies IndexEntry.Offset bytes past the entry start. The uint
                // offset is cast inside checked, so an offset above int.MaxValue throws
                // OverflowException instead of wrapping.
                nint rootPointer = NativeMemory.Add(pointer, (checked(checked(GetHeaderSize() - 8) + ((int)IndexEntry.Offset))));
                RootEntry = (StorageTypes.NativeRootEntry)(System.Runtime.InteropServices.Marshal.PtrToStructure(rootPointer, typeof(StorageTypes.NativeRootEntry)));
            }

            public int GetHeaderSize()
            {
                // Marshal.SizeOf includes trailing padding, giving 40 rather than 33 for these
                // fields. Load's minus 8 depends on that padding.
                int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(StorageTypes.NativeHeaderRaw));
                return size;
            }

        }

        // Constructs
        private struct NativeHeaderRaw
        {
            // Prop - Fields
            public StorageTypes.NativeRecordInfo Info;
            public ulong Flags;
            /// <summary>
            /// The single byte only marks where entries begin. Load never reads it through this
            /// field.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Reserved;

        }

        // Constants
        public static readonly int RecordCategory;
        public static readonly int Flags1;
        public static readonly int Flags2;
        public static readonly int Flags3;
        public static readonly byte Marker1;
        public static readonly byte Marker2;
        public static readonly byte Marker3;
        public static readonly byte Marker4;
        public static readonly byte Marker5;

        // Constants
        public static readonly byte Marker6;
        public static readonly byte Marker7;
        public static readonly int Size1;
        public static readonly int Size2;
        public static readonly int Size3;
        public static readonly int Size4;
        public static readonly byte Command1;

        // Constants
        public static readonly byte Command2;
        public static readonly byte Command3;
        public static readonly byte Command4;
        public static readonly byte Command5;
        public static readonly byte Command6;
        public static readonly byte Command7;
        public static readonly byte Command8;

        // Constants
        public static readonly byte Command9;
        public static readonly byte Command10;
        public static readonly byte Command11;
        public static readonly byte SubCode1;
        public static readonly byte SubCode2;
        public static readonly byte SubCode3;
        public static readonly byte SubCode4;
        public static readonly byte SubCode5;
        public static readonly byte SubCode6;
        public static readonly byte SubCode7;

        // Constants
        public static readonly byte SubCode8;
        public static readonly byte SubCode9;
        public static readonly byte SubCode10;
        public static readonly byte SubCode11;
        public static readonly int Mode1;
        public static readonly int Mode2;
        public static readonly int Mode3;
        public static readonly int Value1;
        public static readonly int Value2;

        // Constants
        public static readonly int Value3;
        public static readonly int StorageCategory;
        public static readonly int StorageCode1;
        public static readonly int StorageCode2;
        public static readonly int StorageCode3;
        public static readonly int StorageCode4;
        public static readonly int StorageCode5;
        public static readonly int StorageCode6;
        public static readonly int StorageCode7;
        public static readonly int StorageCode8;

        // Constants
        public static readonly int StorageCode9;
        public static readonly int StorageCode10;
        public static readonly int StorageCode11;
        public static readonly int StorageCode12;
        public static readonly int StorageCode13;
        public static readonly int StorageCode14;
        public static readonly int StorageCode15;
        public static readonly int StorageCode16;
        public static readonly int StorageCode17;
        public static readonly int StorageCode18;

        // Constants
        public static readonly int StorageCode19;
        public static readonly int StorageCode20;
        public static readonly int StorageCode21;
        public static readonly int StorageCode22;
        public static readonly int StorageCode23;
        public static readonly int StorageCode24;
        public static readonly int StorageCode25;
        public static readonly int StorageCode26;
        public static readonly int StorageCode27;
        public static readonly int StorageCode28;

        // Constants
        public static readonly int StorageCode29;
        public static readonly int StorageCode30;
        public static readonly int RecordCode1;
        public static readonly int RecordCode2;
        public static readonly int RecordCode3;
        public static readonly int RecordCode4;
        public static readonly int RecordCode5;
        public static readonly int RecordCode6;
        public static readonly int RecordCode7;
        public static readonly System.Guid Guid1;

        // Constants
        public static readonly System.Guid Guid2;
        public static readonly System.Guid Guid3;
        public static readonly System.Guid Guid4;
        public static readonly System.Guid Guid5;
        public static readonly System.Guid Guid6;
        public static readonly System.Guid Guid7;
        public static readonly System.Guid Guid8;
        public static readonly System.Guid Guid9;
        public static readonly System.Guid Guid10;
        public static readonly System.Guid Guid11;

        // Constants
        public static readonly System.Guid Guid12;
        public static readonly System.Guid Guid13;
        public static readonly System.Guid Guid14;
        public static readonly System.Guid Guid15;
        public static readonly System.Guid Guid16;
        public static readonly System.Guid Guid17;
        public static readonly System.Guid Guid18;
        public static readonly System.Guid Guid19;
        public static readonly System.Guid Guid20;
        public static readonly System.Guid Guid21;

        // Constants
        public static readonly System.Guid Guid22;
        public static readonly System.Guid Guid23;
        public static readonly System.Guid Guid24;
        public static readonly System.Guid Guid25;
        public static readonly System.Guid Guid26;
        public static readonly System.Guid Guid27;
        public static readonly System.Guid Guid28;
        public static readonly System.Guid Guid29;
        public static readonly System.Guid Guid30;
        public static readonly System.Guid Guid31;

        // Constants
        public static readonly System.Guid Guid32;
        public static readonly System.Guid Guid33;
        public static readonly System.Guid Guid34;
        public static readonly System.Guid Guid35;
        public static readonly int ElementCode1;
        public static readonly int ElementCode2;
        public static readonly int ElementCode3;
        public static readonly int ElementCode4;
        public static readonly int ElementCode5;
        public static readonly int ElementCode6;

        // Constants
        public static readonly int ElementCode7;
        public static readonly int ElementCode8;
        public static readonly int ElementCode9;
        public static readonly int ElementCode10;
        public static readonly int BaseCode;
        public static readonly int DerivedCode;
        public static readonly int FinalCode;

        // Constructors
        static StorageTypes()
        {
            // The category fills bits 16 and up of every code built from it.
            RecordCategory = 7;
            // MakeCode(7, 32, 0, 1) = 7<<16 | 1<<14 | 32<<2 | 0 = 458752 + 16384 + 128 = 475264
            // (0x74080).
            Flags1 = MakeCode(RecordCategory, 32, 0, 1);
            Flags2 = MakeCode(RecordCategory, 33, 0, 3);
            Flags3 = MakeCode(RecordCategory, 34, 0, 3);

            Marker1 = 161;
            Marker2 = 236;
            Marker3 = 176;
            Marker4 = 79;
            Marker5 = 194;
            Marker6 = 244;
            Marker7 = 44;

            Size1 = 512;
            Size2 = 512;
            Size3 = 512;
            Size4 = 512;

            Command1 = 208;
            Command2 = 209;
            Command3 = 210;
            Command4 = 211;
            Command5 = 212;
            Command6 = 213;
            Command7 = 214;
            Command8 = 216;
            Command9 = 217;
            Command10 = 218;
            Command11 = 219;

            SubCode1 = 0;
            SubCode2 = 1;
            SubCode3 = 2;
            SubCode4 = 3;
            SubCode5 = 4;
            SubCode6 = 5;
            SubCode7 = 6;
            SubCode8 = 7;
            SubCode9 = 8;
            SubCode10 = 9;
            SubCode11 = 16;

            Mode1 = 0;
            Mode2 = 1;
            Mode3 = 2;

            Value1 = 295;
            Value2 = 297;
            Value3 = 304;

            StorageCategory = 45;
            // 45<<16 = 2949120, so MakeCode(45, 512, 0, 1) = 2949120 + 16384 + 2048 = 2967552
            // (0x2D4800). Codes that differ only in the last argument, like this one and the next,
            // differ only in bits 14 and 15.
            StorageCode1 = MakeCode(StorageCategory, 512, 0, 1);
            StorageCode2 = MakeCode(StorageCategory, 512, 0, 0);
            StorageCode3 = MakeCode(StorageCategory, 513, 0, 1);
            StorageCode4 = MakeCode(StorageCategory, 514, 0, 1);
            StorageCode5 = MakeCode(StorageCategory, 515, 0, 1);
            StorageCode6 = MakeCode(StorageCategory, 515, 0, 0);
            StorageCode7 = MakeCode(StorageCategory, 516, 0, 1);
            StorageCode8 = MakeCode(StorageCategory, 517, 0, 1);
            StorageCode9 = MakeCode(StorageCategory, 518, 0, 1);
            StorageCode10 = MakeCode(StorageCategory, 592, 0, 0);
            StorageCode11 = MakeCode(StorageCategory, 593, 0, 0);
            StorageCode12 = MakeCode(StorageCategory, 768, 0, 0);
            StorageCode13 = MakeCode(StorageCategory, 769, 0, 0);
            StorageCode14 = MakeCode(StorageCategory, 772, 0, 0);
            StorageCode15 = MakeCode(StorageCategory, 773, 0, 0);
            StorageCode16 = MakeCode(StorageCategory, 774, 0, 3);
            StorageCode17 = MakeCode(StorageCategory, 1024, 0, 1);
            StorageCode18 = MakeCode(StorageCategory, 1025, 0, 1);
            StorageCode19 = MakeCode(StorageCategory, 1029, 0, 1);
            StorageCode20 = MakeCode(StorageCategory, 1030, 0, 1);
            StorageCode21 = MakeCode(StorageCategory, 1031, 0, 3);
            StorageCode22 = MakeCode(StorageCategory, 1056, 0, 0);
            StorageCode23 = MakeCode(StorageCategory, 1088, 0, 0);
            StorageCode24 = MakeCode(StorageCategory, 1104, 0, 1);
            StorageCode25 = MakeCode(StorageCategory, 1280, 0, 0);
            StorageCode26 = MakeCode(StorageCategory, 1281, 0, 2);
            StorageCode27 = MakeCode(StorageCategory, 1536, 0, 1);
            StorageCode28 = MakeCode(StorageCategory, 1537, 0, 3);
            StorageCode29 = MakeCode(StorageCategory, 1538, 0, 3);
            StorageCode30 = MakeCode(StorageCategory, 1568, 0, 0);

            RecordCode1 = MakeCode(RecordCategory, 18, 0, 0);
            RecordCode2 = MakeCode(RecordCategory, 19, 0, 3);
            RecordCode3 = MakeCode(RecordCategory, 20, 0, 0);
            RecordCode4 = MakeCode(RecordCategory, 21, 0, 3);
            RecordCode5 = MakeCode(RecordCategory, 22, 0, 3);
            RecordCode6 = MakeCode(RecordCategory, 23, 0, 1);
            RecordCode7 = MakeCode(RecordCategory, 40, 0, 0);

            // The Guid strings are parsed during type initialization. A malformed one makes the
            // first use of StorageTypes throw TypeInitializationException.
            Guid1 = new System.Guid("53f56307-b6bf-11d0-94f2-00a0c91efb8b");
            Guid2 = new System.Guid("53f56308-b6bf-11d0-94f2-00a0c91efb8b");
            Guid3 = new System.Guid("53f5630a-b6bf-11d0-94f2-00a0c91efb8b");
            Guid4 = new System.Guid("53f5630b-b6bf-11d0-94f2-00a0c91efb8b");
            Guid5 = new System.Guid("53f5630c-b6bf-11d0-94f2-00a0c91efb8b");
            Guid6 = new System.Guid("53f5630d-b6bf-11d0-94f2-00a0c91efb8b");
            Guid7 = new System.Guid("53f56310-b6bf-11d0-94f2-00a0c91efb8b");
            Guid8 = new System.Guid("53f56311-b6bf-11d0-94f2-00a0c91efb8b");
            Guid9 = new System.Guid("53f56312-b6bf-11d0-94f2-00a0c91efb8b");
            Guid10 = new System.Guid("2accfe60-c130-11d2-b082-00a0c91efb8b");
            Guid11 = new System.Guid("7f108a28-9833-4b3b-b780-2c6b5fa5c062");
            Guid12 = new System.Guid("884b96c3-56ef-11d1-bc8c-00a0c91405dd");
            Guid13 = new System.Guid("2c7089aa-2e0e-11d1-b114-00c04fc2aae4");
            Guid14 = new System.Guid("378de44c-56ef-11d1-bc8c-00a0c91405dd");
            Guid15 = new System.Guid("97f76ef0-f883-11d0-af1f-0000f800845c");
            Guid16 = new System.Guid("811fc6a5-f728-11d0-a537-0000f8753ed1");
            Guid17 = new System.Guid("86e0d1e0-8089-11d0-9ce4-08003e301f73");
            Guid18 = new System.Guid("4d36e978-e325-11ce-bfc1-08002be10318");
            Guid19 = new System.Guid("5b45201d-f2f2-4f3b-85bb-30ff1f953599");
            Guid20 = new System.Guid("ba1bb692-9b7a-4833-9a1e-525ed134e7e2");
            Guid21 = new System.Guid("bfd96016-6bd7-4560-ad34-f2f6607e8f81");
            Guid22 = new System.Guid("2ed0f2a4-0087-41d3-87db-6773370b3c88");
            Guid23 = new System.Guid("2358f099-84c9-4d3d-90df-c2421e2b2045");
            Guid24 = new System.Guid("f18a0e88-c30c-11d0-8815-00a0c906bed8");
            Guid25 = new System.Guid("a5dcbf10-6530-11d2-901f-00c04fb951ed");
            Guid26 = new System.Guid("3abf6f2d-71c4-462a-8a92-1e6861e6af27");
            Guid27 = new System.Guid("4e623b20-cb14-11d1-b331-00a0c959bbd2");
            Guid28 = new System.Guid("4e623b20-cb14-11d1-b331-00a0c959bbd2");
            Guid29 = new System.Guid("66c1aa3c-499f-49a0-a9a5-61e2359f6407");
            Guid30 = new System.Guid("9c179357-dc7a-4f41-b66b-323b9ddcb5b1");
            Guid31 = new System.Guid("ad0379e4-72db-42ed-ba6e-67570479070d");
            Guid32 = new System.Guid("3a61881b-b4e6-4bf9-ae0f-3cd8f394e52f");
            Guid33 = new System.Guid("681eb8aa-403d-452c-9f8a-f0616fac9540");
            Guid34 = new System.Guid("d5de77a6-6ae9-425c-b1e2-f5615fd348a9");
            Guid35 = new System.Guid("e2b5183a-99ea-4cc3-ad6b-80ca8d715b80");

            // These use the typed overload, so Type9 puts 9 into bits 16 and up. The AccessFlags
            // argument lands in bits 0-1 and the Scope argument in bits 14-15.
            ElementCode1 = MakeCode(StorageTypes.ElementType.Type9, 0, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode2 = MakeCode(StorageTypes.ElementType.Type9, 1, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode3 = MakeCode(StorageTypes.ElementType.Type9, 2, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode4 = MakeCode(StorageTypes.ElementType.Type9, 3, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode5 = MakeCode(StorageTypes.ElementType.Type9, 4, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode6 = MakeCode(StorageTypes.ElementType.Type9, 5, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode7 = MakeCode(StorageTypes.ElementType.Type9, 6, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode8 = MakeCode(StorageTypes.ElementType.Type9, 7, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            ElementCode9 = MakeCode(StorageTypes.ElementType.Type9, 8, StorageTypes.AccessFlags.None, StorageTypes.Scope.None);
            // 9<<16 | 0<<14 | 32<<2 | 3 = 589824 + 128 + 3 = 590083.
            ElementCode10 = MakeCode(StorageTypes.ElementType.Type9, 32, StorageTypes.AccessFlags.Both, StorageTypes.Scope.None);

            BaseCode = 86;
            // With zero function, method and access, the code is just the shifted category: 86<<16
            // = 5636096.
            DerivedCode = MakeCode(BaseCode, 0, 0, 0);
            FinalCode = MakeCode(RecordCategory, 80, 0, 0);
        }


        // Methods
        public static int MakeCode(int category, int function, int method, int access)
        {
            // Nothing is masked. Function must stay within 0-4095, and method and access within
            // 0-3, or they spill into the neighbouring bits. The largest function used here is
            // 1568. A category of 32768 or more reaches bit 31 and gives a negative code, because
            // shifts never throw.
            int code = category << 16 | access << 14 | function << 2 | method;
            return code;
        }

        public static int MakeCode(StorageTypes.ElementType category, int function, StorageTypes.AccessFlags method, StorageTypes.Scope access)
        {
            // Same bit layout as the int overload, and the same ranges apply once the enums are
            // cast to int.
            int code = (int)category << 16 | (int)access << 14 | function << 2 | (int)method;
            return code;
        }

        public enum RecordKind : int
        {
            Kind0 = 0,
            Kind1 = 1,
            Kind2 = 2,
            Kind3 = 3,
            Kind4 = 4,
            Kind5 = 5,
            Kind6 = 6,
            Kind7 = 7,
            Kind8 = 8,
            Kind9 = 9,
            Kind10 = 10,
            Kind11 = 11,
            Kind12 = 12,
            Kind13 = 13,
            Kind14 = 14,
            Kind15 = 15,
            Kind16 = 16,
            Kind17 = 17,
            Kind18 = 18,
            Kind19 = 19,
            Kind20 = 20,
            Kind21 = 21,
            Kind22 = 22,
            Kind23 = 23,
            Kind24 = 24,
            Kind25 = 25,
        }

        /// <summary>
        /// Field order and types fix the native layout that Marshal.PtrToStructure reads. With
        /// sequential layout this is 24 bytes, which feeds the offset arithmetic in Load.
        /// </summary>
        public struct NativeRecordInfo
        {
            public ulong Id;
            public StorageTypes.RecordKind Kind;
            public uint Offset;
            public uint Length;
            public uint Count;
        }

        public enum StorageKind : int
        {
            Kind0 = 0,
            Kind1 = 1,
            Kind2 = 2,
        }

        /// <summary>
        /// InputAlias and OutputAlias share values with Input and Output, so ToString may return
        /// either name.
        /// </summary>
        public enum AccessFlags : int
        {
            None = 0,
            Input = 1,
            Output = 2,
            Both = 3,
            InputAlias = 1,
            OutputAlias = 2,
        }

        /// <summary>
        /// Load treats Offset as relative to the entry start, not to the header.
        /// </summary>
        public struct NativeIndexEntry
        {
            public uint Offset;
            public StorageTypes.StorageKind Kind;
            public uint Size;
        }

        /// <summary>
        /// None and Any are both 0 and cannot be told apart at run time.
        /// </summary>
        public enum Scope : int
        {
            None = 0,
            Any = 0,
            Read = 1,
            Write = 2,
        }

        /// <summary>
        /// Must keep the same first two fields as NativeIndexEntry, because Load reads both from
        /// one address.
        /// </summary>
        public struct NativeGuidEntry
        {
            public uint Offset;
            public StorageTypes.StorageKind Kind;
            public System.Guid Identifier;
        }

        public enum ElementType : int
        {
            Type1 = 1,
            Type2 = 2,
            Type3 = 3,
            Type4 = 4,
            Type5 = 5,
            Type6 = 6,
            Type7 = 7,
            Type8 = 8,
            Type9 = 9,
            Type10 = 10,
            Type11 = 11,
            Type12 = 12,
            Type13 = 13,
            Type14 = 14,
            Type15 = 15,
            Type16 = 16,
            Type17 = 17,
            Type18 = 18,
            Type19 = 19,
            Type20 = 20,
            Type21 = 21,
            Type22 = 22,
            Type23 = 23,
            Type24 = 24,
            Type25 = 25,
            Type26 = 26,
            Type27 = 27,
            Type28 = 28,
            Type29 = 29,
            Type30 = 30,
            Type31 = 31,
            Type32 = 32,
            Type33 = 33,
            Type34 = 34,
            Type35 = 35,
            Type36 = 36,
            Type37 = 37,
            Type38 = 38,
            Type39 = 39,
            Type40 = 40,
            Type41 = 41,
            Type42 = 42,
            Type43 = 43,
            Type44 = 44,
            Type45 = 45,
            Type46 = 46,
            Type47 = 47,
            Type48 = 48,
            Type49 = 49,
            Type50 = 50,
            Type51 = 51,
            Type52 = 52,
            Type53 = 53,
            Type54 = 54,
            Type55 = 55,
            Type56 = 56,
            Type57 = 57,
            Type58 = 58,
            Type59 = 59,
            /// <summary>
            /// The values 60 and 61 have no names here, so casting them gives unnamed enum values.
            /// </summary>
            Type62 = 62,
            Type63 = 63,
            Type64 = 64,
            Type65 = 65,
            Type66 = 66,
            Type67 = 67,
            Type68 = 68,
            Type69 = 69,
        }

        public enum LayoutKind : int
        {
            Layout0 = 0,
            Layout1 = 1,
            Layout2 = 2,
        }

        public struct NativeSegmentInfo
        {
            /// <summary>
            /// With default packing, two padding bytes follow Tag, so Offset sits at 4.
            /// </summary>
            public ushort Tag;
            public uint Offset;
            public ushort Width;
            public ushort Height;
            public ushort Depth;
        }

        public struct NativeTableInfo
        {
            public ushort Width;
            public ushort Height;
            public uint Pitch;
            public uint Samples;
            public uint Levels;
            public ulong Handle;
            public ushort Format;
            public ushort Usage;
        }

        public struct NativeRootEntry
        {
            public uint Offset;
            public StorageTypes.LayoutKind Layout;
            public StorageTypes.NativeSegmentInfo Segment;
            public StorageTypes.NativeTableInfo Table;
        }
    }
}
