using System;
using System.Runtime.InteropServices;

namespace Native
{
	internal sealed class NativeDefinitions
	{
		public static readonly int FormatVersion = 7;
		public static readonly int PackedHeaderFlags = Pack(FormatVersion, 32, 0, 1);
		public static readonly int PackedSectionFlags = Pack(FormatVersion, 33, 0, 3);
		public static readonly int PackedTableFlags = Pack(FormatVersion, 34, 0, 3);
		public static readonly byte SignatureByte1 = 161;
		public static readonly byte SignatureByte2 = 236;
		public static readonly byte SignatureByte3 = 176;
		public static readonly byte SignatureByte4 = 79;
		public static readonly byte SignatureByte5 = 194;
		public static readonly byte SignatureByte6 = 244;
		public static readonly byte SignatureByte7 = 44;
		public static readonly int ReadBufferSize = 512;
		public static readonly int WriteBufferSize = 512;
		public static readonly int ChunkSize = 512;
		public static readonly int MaxChunkSize = 512;
		public static readonly byte ElementCode208 = 208;
		public static readonly byte ElementCode209 = 209;
		public static readonly byte ElementCode210 = 210;
		public static readonly byte ElementCode211 = 211;
		public static readonly byte ElementCode212 = 212;
		public static readonly byte ElementCode213 = 213;
		public static readonly byte ElementCode214 = 214;
		public static readonly byte ElementCode216 = 216;
		public static readonly byte ElementCode217 = 217;
		public static readonly byte ElementCode218 = 218;
		public static readonly byte ElementCode219 = 219;
		public static readonly byte KindZero = 0;
		public static readonly byte KindOne = 1;
		public static readonly byte KindTwo = 2;
		public static readonly byte KindThree = 3;
		public static readonly byte KindFour = 4;
		public static readonly byte KindFive = 5;
		public static readonly byte KindSix = 6;
		public static readonly byte KindSeven = 7;
		public static readonly byte KindEight = 8;
		public static readonly byte KindNine = 9;
		public static readonly byte KindSixteen = 16;
		public static readonly int ModeZero = 0;
		public static readonly int ModeOne = 1;
		public static readonly int ModeTwo = 2;
		public static readonly int Code295 = 295;
		public static readonly int Code297 = 297;
		public static readonly int Code304 = 304;
		public static readonly int BaseCode45 = 45;
		public static readonly int Code512A = Pack(BaseCode45, 512, 0, 1);
		public static readonly int Code512B = Pack(BaseCode45, 512, 0, 0);
		public static readonly int Code513 = Pack(BaseCode45, 513, 0, 1);
		public static readonly int Code514 = Pack(BaseCode45, 514, 0, 1);
		public static readonly int Code515A = Pack(BaseCode45, 515, 0, 1);
		public static readonly int Code515B = Pack(BaseCode45, 515, 0, 0);
		public static readonly int Code516 = Pack(BaseCode45, 516, 0, 1);
		public static readonly int Code517 = Pack(BaseCode45, 517, 0, 1);
		public static readonly int Code518 = Pack(BaseCode45, 518, 0, 1);
		public static readonly int Code592 = Pack(BaseCode45, 592, 0, 0);
		public static readonly int Code593 = Pack(BaseCode45, 593, 0, 0);
		public static readonly int Code768 = Pack(BaseCode45, 768, 0, 0);
		public static readonly int Code769 = Pack(BaseCode45, 769, 0, 0);
		public static readonly int Code772 = Pack(BaseCode45, 772, 0, 0);
		public static readonly int Code773 = Pack(BaseCode45, 773, 0, 0);
		public static readonly int Code774 = Pack(BaseCode45, 774, 0, 3);
		public static readonly int Code1024 = Pack(BaseCode45, 1024, 0, 1);
		public static readonly int Code1025 = Pack(BaseCode45, 1025, 0, 1);
		public static readonly int Code1029 = Pack(BaseCode45, 1029, 0, 1);
		public static readonly int Code1030 = Pack(BaseCode45, 1030, 0, 1);
		public static readonly int Code1031 = Pack(BaseCode45, 1031, 0, 3);
		public static readonly int Code1056 = Pack(BaseCode45, 1056, 0, 0);
		public static readonly int Code1088 = Pack(BaseCode45, 1088, 0, 0);
		public static readonly int Code1104 = Pack(BaseCode45, 1104, 0, 1);
		public static readonly int Code1280 = Pack(BaseCode45, 1280, 0, 0);
		public static readonly int Code1281 = Pack(BaseCode45, 1281, 0, 2);
		public static readonly int Code1536 = Pack(BaseCode45, 1536, 0, 1);
		public static readonly int Code1537 = Pack(BaseCode45, 1537, 0, 3);
		public static readonly int Code1538 = Pack(BaseCode45, 1538, 0, 3);
		public static readonly int Code1568 = Pack(BaseCode45, 1568, 0, 0);
		public static readonly int Code18 = Pack(FormatVersion, 18, 0, 0);
		public static readonly int Code19 = Pack(FormatVersion, 19, 0, 3);
		public static readonly int Code20 = Pack(FormatVersion, 20, 0, 0);
		public static readonly int Code21 = Pack(FormatVersion, 21, 0, 3);
		public static readonly int Code22 = Pack(FormatVersion, 22, 0, 3);
		public static readonly int Code23 = Pack(FormatVersion, 23, 0, 1);
		public static readonly int Code40 = Pack(FormatVersion, 40, 0, 0);
		public static readonly Guid ClassId01 = new Guid(1408590599u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId02 = new Guid(1408590600u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId03 = new Guid(1408590602u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId04 = new Guid(1408590603u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId05 = new Guid(1408590604u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId06 = new Guid(1408590605u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId07 = new Guid(1408590608u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId08 = new Guid(1408590609u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId09 = new Guid(1408590610u, checked((ushort)46783), checked((ushort)4560), 148, 242, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId10 = new Guid(718077536u, checked((ushort)49456), checked((ushort)4562), 176, 130, 0, 160, 201, 30, 251, 139);
		public static readonly Guid ClassId11 = new Guid(2131790376u, checked((ushort)38963), checked((ushort)19259), 183, 128, 44, 107, 95, 165, 192, 98);
		public static readonly Guid ClassId12 = new Guid(2286655171u, checked((ushort)22255), checked((ushort)4561), 188, 140, 0, 160, 201, 20, 5, 221);
		public static readonly Guid ClassId13 = new Guid(745572778, checked((short)11790), checked((short)4561), 177, 20, 0, 192, 79, 194, 170, 228);
		public static readonly Guid ClassId14 = new Guid(932045900, checked((short)22255), checked((short)4561), 188, 140, 0, 160, 201, 20, 5, 221);
		public static readonly Guid ClassId15 = new Guid(2549575408u, checked((ushort)63619), checked((ushort)4560), 175, 31, 0, 0, 248, 0, 132, 92);
		public static readonly Guid ClassId16 = new Guid(2166343333u, checked((ushort)63272), checked((ushort)4560), 165, 55, 0, 0, 248, 117, 62, 209);
		public static readonly Guid ClassId17 = new Guid(2262880736u, checked((ushort)32905), checked((ushort)4560), 156, 228, 8, 0, 62, 48, 31, 115);
		public static readonly Guid ClassId18 = new Guid(1295444344u, checked((ushort)58149), checked((ushort)4558), 191, 193, 8, 0, 43, 225, 3, 24);
		public static readonly Guid ClassId19 = new Guid(1531256861u, checked((ushort)62194), checked((ushort)20283), 133, 187, 48, 255, 31, 149, 53, 153);
		public static readonly Guid ClassId20 = new Guid(3122378386u, checked((ushort)39802), checked((ushort)18483), 154, 30, 82, 94, 209, 52, 231, 226);
		public static readonly Guid ClassId21 = new Guid(3218694166u, checked((ushort)27607), checked((ushort)17760), 173, 52, 242, 246, 96, 126, 143, 129);
		public static readonly Guid ClassId22 = new Guid(785445540, checked((short)135), checked((short)16851), 135, 219, 103, 115, 55, 11, 60, 136);
		public static readonly Guid ClassId23 = new Guid(593031321u, checked((ushort)33993), checked((ushort)19773), 144, 223, 194, 66, 30, 43, 32, 69);
		public static readonly Guid ClassId24 = new Guid(4052356744u, checked((ushort)49932), checked((ushort)4560), 136, 21, 0, 160, 201, 6, 190, 216);
		public static readonly Guid ClassId25 = new Guid(2782707472u, checked((ushort)25904), checked((ushort)4562), 144, 31, 0, 192, 79, 185, 81, 237);
		public static readonly Guid ClassId26 = new Guid(985624365, checked((short)29124), checked((short)17962), 138, 146, 30, 104, 97, 230, 175, 39);
		public static readonly Guid ClassId27 = new Guid(1315060512u, checked((ushort)51988), checked((ushort)4561), 179, 49, 0, 160, 201, 89, 187, 210);
		public static readonly Guid ClassId28 = new Guid(1315060512u, checked((ushort)51988), checked((ushort)4561), 179, 49, 0, 160, 201, 89, 187, 210);
		public static readonly Guid ClassId29 = new Guid(1723968060, checked((short)18847), checked((short)18848), 169, 165, 97, 226, 53, 159, 100, 7);
		public static readonly Guid ClassId30 = new Guid(2618790743u, checked((ushort)56442), checked((ushort)20289), 182, 107, 50, 59, 157, 220, 181, 177);
		public static readonly Guid ClassId31 = new Guid(2902686180u, checked((ushort)29403), checked((ushort)17133), 186, 110, 103, 87, 4, 121, 7, 13);
		public static readonly Guid ClassId32 = new Guid(979470363u, checked((ushort)46310), checked((ushort)19449), 174, 15, 60, 216, 243, 148, 229, 47);
		public static readonly Guid ClassId33 = new Guid(1746843818, checked((short)16445), checked((short)17708), 159, 138, 240, 97, 111, 172, 149, 64);
		public static readonly Guid ClassId34 = new Guid(3588126630u, checked((ushort)27369), checked((ushort)16988), 177, 226, 245, 97, 95, 211, 72, 169);
		public static readonly Guid ClassId35 = new Guid(3803519034u, checked((ushort)39402), checked((ushort)19651), 173, 107, 128, 202, 141, 113, 91, 128);
		public static readonly int MinorCode0 = Pack(CodeValue.Code9, 0, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode1 = Pack(CodeValue.Code9, 1, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode2 = Pack(CodeValue.Code9, 2, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode3 = Pack(CodeValue.Code9, 3, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode4 = Pack(CodeValue.Code9, 4, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode5 = Pack(CodeValue.Code9, 5, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode6 = Pack(CodeValue.Code9, 6, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode7 = Pack(CodeValue.Code9, 7, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode8 = Pack(CodeValue.Code9, 8, SectionKind.SectionNone, TagKind.TagNone);
		public static readonly int MinorCode32Flag3 = Pack(CodeValue.Code9, 32, SectionKind.SectionBss, TagKind.TagNone);
		public static readonly int Code86 = 86;
		public static readonly int Code86Zero = Pack(Code86, 0, 0, 0);
		public static readonly int Code80 = Pack(FormatVersion, 80, 0, 0);

		public static int Pack(int deviceType, int function, int method, int access)
		{
			int result;
			result = deviceType << 16 | access << 14 | function << 2 | method;
			return result;
		}

		public static int Pack(CodeValue deviceType, int function, SectionKind method, TagKind access)
		{
			int result;
			result = ((int)deviceType << 16) | ((int)access << 14) | function << 2 | (int)method;
			return result;
		}

		private struct HeaderPrefix
		{
			public EntryRecord Record;
			public ulong Offset;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
			public byte[] Reserved;
		}

		public struct NativeRecordReader : IRecordReader
		{
			public EntryRecord Record;
			public ulong Offset;
			public SectionHeader Section;
			public ClassEntry Entry;
			public RecordBlock Block;

			public void ReadFromPointer(IntPtr pointer)
			{
				HeaderPrefix prefix;
				IntPtr sectionPointer;
				IntPtr blockPointer;
				checked
				{
					prefix = (HeaderPrefix)Marshal.PtrToStructure(pointer, typeof(HeaderPrefix));
					this.Record = prefix.Record;
					this.Offset = prefix.Offset;
					sectionPointer = PointerMath.Add(pointer, SizeOfHeader() - 8);
					this.Section = (SectionHeader)Marshal.PtrToStructure(sectionPointer, typeof(SectionHeader));
					this.Entry = (ClassEntry)Marshal.PtrToStructure(sectionPointer, typeof(ClassEntry));
					blockPointer = PointerMath.Add(pointer, SizeOfHeader() - 8 + (int)this.Section.Length);
					this.Block = (RecordBlock)Marshal.PtrToStructure(blockPointer, typeof(RecordBlock));
				}
			}

			public int SizeOfHeader()
			{
				return Marshal.SizeOf(typeof(HeaderPrefix));
			}
		}

		public enum ItemKind
		{
			Slot0 = 0,
			Slot1 = 1,
			Slot2 = 2,
			Slot3 = 3,
			Slot4 = 4,
			Slot5 = 5,
			Slot6 = 6,
			Slot7 = 7,
			Slot8 = 8,
			Slot9 = 9,
			Slot10 = 10,
			Slot11 = 11,
			Slot12 = 12,
			Slot13 = 13,
			Slot14 = 14,
			Slot15 = 15,
			Slot16 = 16,
			Slot17 = 17,
			Slot18 = 18,
			Slot19 = 19,
			Slot20 = 20,
			Slot21 = 21,
			Slot22 = 22,
			Slot23 = 23,
			Slot24 = 24,
			Slot25 = 25
		}

		public struct EntryRecord
		{
			public ulong Address;
			public ItemKind Kind;
			public uint Size;
			public uint Flags;
			public uint Reserved;
		}

		public enum AccessKind
		{
			AccessNone = 0,
			AccessRead = 1,
			AccessWrite = 2
		}

		public enum SectionKind
		{
			SectionNone = 0,
			SectionText = 1,
			SectionData = 2,
			SectionBss = 3,
			SectionAlt1 = 1,
			SectionAlt2 = 2
		}

		public struct SectionHeader
		{
			public uint Length;
			public AccessKind Access;
			public uint Index;
		}

		public enum TagKind
		{
			TagNone = 0,
			TagAlias = 0,
			TagOne = 1,
			TagTwo = 2
		}

		public struct ClassEntry
		{
			public uint Index;
			public AccessKind Access;
			public Guid ClassGuid;
		}

		public enum CodeValue
		{
			Code1 = 1,
			Code2 = 2,
			Code3 = 3,
			Code4 = 4,
			Code5 = 5,
			Code6 = 6,
			Code7 = 7,
			Code8 = 8,
			Code9 = 9,
			Code10 = 10,
			Code11 = 11,
			Code12 = 12,
			Code13 = 13,
			Code14 = 14,
			Code15 = 15,
			Code16 = 16,
			Code17 = 17,
			Code18 = 18,
			Code19 = 19,
			Code20 = 20,
			Code21 = 21,
			Code22 = 22,
			Code23 = 23,
			Code24 = 24,
			Code25 = 25,
			Code26 = 26,
			Code27 = 27,
			Code28 = 28,
			Code29 = 29,
			Code30 = 30,
			Code31 = 31,
			Code32 = 32,
			Code33 = 33,
			Code34 = 34,
			Code35 = 35,
			Code36 = 36,
			Code37 = 37,
			Code38 = 38,
			Code39 = 39,
			Code40 = 40,
			Code41 = 41,
			Code42 = 42,
			Code43 = 43,
			Code44 = 44,
			Code45 = 45,
			Code46 = 46,
			Code47 = 47,
			Code48 = 48,
			Code49 = 49,
			Code50 = 50,
			Code51 = 51,
			Code52 = 52,
			Code53 = 53,
			Code54 = 54,
			Code55 = 55,
			Code56 = 56,
			Code57 = 57,
			Code58 = 58,
			Code59 = 59,
			Code62 = 62,
			Code63 = 63,
			Code64 = 64,
			Code65 = 65,
			Code66 = 66,
			Code67 = 67,
			Code68 = 68,
			Code69 = 69
		}

		public enum ValueKind
		{
			Kind0 = 0,
			Kind1 = 1,
			Kind2 = 2
		}

		public struct VersionInfo
		{
			public ushort Major;
			public uint Build;
			public ushort Minor;
			public ushort Revision;
			public ushort Flags;
		}

		public struct ExtendedHeader
		{
			public ushort Magic;
			public ushort Revision;
			public uint Count;
			public uint Length;
			public uint Checksum;
			public ulong ExtraData;
			public ushort StartIndex;
			public ushort EndIndex;
		}

		public struct RecordBlock
		{
			public uint Offset;
			public ValueKind Variant;
			public VersionInfo Version;
			public ExtendedHeader Extended;
		}
	}
}
