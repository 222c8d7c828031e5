/*
 * Holds the licensing data types: product and activation state, two versioned records that
 * serialize to a stream, and an activation id built from a GUID plus a one-byte checksum.
 * ActivationStatus extends ProductBase, which extends ProductInfo, so one instance carries the
 * edition, version, level, trial and licensed flags along with the active flag and instance id.
 * TimedRecord and SimpleRecord each write their fields in a fixed order and read them back in that
 * same order. ActivationId accepts text in loose formats by keeping only hex digits, then either
 * computes the check byte or parses and verifies the one supplied.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Hardware;
using Microsoft.VisualBasic.CompilerServices;

namespace Activation
{
	internal sealed class ActivationStatus : ProductBase
	{
		public bool IsActive
		{
			get
			{
				bool result = this.isActive;
				return result;
			}
			set
			{
				// Writing only on change has the same end result as a plain assignment.
				bool flag = this.isActive != value;
				if (flag)
				{
					this.isActive = value;
				}
			}
		}

		public Guid? InstanceId
		{
			get
			{
				Guid? result = this.instanceId;
				return result;
			}
			set
			{
				Guid? guid = this.instanceId;
				Guid? nullable = value;
				// The values count as equal when both are null, or both hold values that are
				// equal; any other combination replaces the stored id.
				bool flag = !((guid.GetValueOrDefault() == nullable.GetValueOrDefault()) & (guid != null == (nullable != null)));
				if (flag)
				{
					this.instanceId = value;
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isActive;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Guid? instanceId;
	}
	internal class ProductBase : ProductInfo
	{
		public string DisplayName
		{
			set
			{
				this.displayName = value;
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string displayName;
	}
	internal class ProductInfo
	{
		public Uri HomeUrl
		{
			get
			{
				Uri result = this.homeUrl;
				return result;
			}
			set
			{
				this.homeUrl = value;
			}
		}

		public Uri SupportUrl
		{
			set
			{
				this.supportUrl = value;
			}
		}

		public Uri UpdateUrl
		{
			get
			{
				Uri result = this.updateUrl;
				return result;
			}
			set
			{
				this.updateUrl = value;
			}
		}

		public Uri DownloadUrl
		{
			set
			{
				this.downloadUrl = value;
			}
		}

		public string Edition
		{
			get
			{
				string result = this.edition;
				return result;
			}
			set
			{
				bool flag = this.edition != value;
				if (flag)
				{
					this.edition = value;
				}
			}
		}

		public Version BuildVersion
		{
			get
			{
				Version result = this.buildVersion;
				return result;
			}
			set
			{
				bool flag = this.buildVersion != value;
				if (flag)
				{
					this.buildVersion = value;
				}
			}
		}

		public ProductInfo.ProductLevel Level
		{
			get
			{
				ProductInfo.ProductLevel result = this.level;
				return result;
			}
			set
			{
				bool flag = this.level != value;
				if (flag)
				{
					this.level = value;
				}
			}
		}

		public bool IsTrial
		{
			get
			{
				bool result = this.isTrial;
				return result;
			}
			set
			{
				bool flag = this.isTrial != value;
				if (flag)
				{
					this.isTrial = value;
				}
			}
		}

		public bool IsLicensed
		{
			get
			{
				bool result = this.isLicensed;
				return result;
			}
			set
			{
				bool flag = this.isLicensed != value;
				if (flag)
				{
					this.isLicensed = value;
				}
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri homeUrl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri supportUrl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri updateUrl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Uri downloadUrl;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string edition;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Version buildVersion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ProductInfo.ProductLevel level;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isTrial;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isLicensed;

		public enum ProductLevel
		{
			Basic,
			Standard,
			Advanced
		}
	}
	/// <summary>
	/// Its stream layout is: Int32 major, Int32 minor, the record id as a length-prefixed string, a
	/// Boolean, and the creation time as a length-prefixed round-trip ("o") string.
	/// </summary>
	internal sealed class TimedRecord : RecordBase<TimedRecord>
	{
		public int MajorVersion
		{
			get
			{
				int result = this.majorVersion;
				return result;
			}
			set
			{
				this.majorVersion = value;
			}
		}

		public int MinorVersion
		{
			get
			{
				int result = this.minorVersion;
				return result;
			}
			set
			{
				this.minorVersion = value;
			}
		}

		public Guid RecordId
		{
			get
			{
				Guid result = this.recordId;
				return result;
			}
			set
			{
				this.recordId = value;
			}
		}

		public bool IsValid
		{
			get
			{
				bool result = this.isValid;
				return result;
			}
			set
			{
				this.isValid = value;
			}
		}

		public DateTime CreatedAt
		{
			get
			{
				DateTime result = this.createdAt;
				return result;
			}
			set
			{
				this.createdAt = value;
			}
		}

		public TimedRecord()
		{
			// Only the minor version gets a default; the major version stays 0 until it is set or
			// read in.
			this.MinorVersion = Constants.rfv;
		}

		/// <summary>
		/// The field order here must match ReadFrom exactly, because the reader has no tags and
		/// relies on position alone.
		/// </summary>
		public void WriteTo(Stream outStream)
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(new WrappedStream(outStream)))
			{
				binaryWriter.Write(this.MajorVersion);
				binaryWriter.Write(this.MinorVersion);
				binaryWriter.Write(this.RecordId.ToString());
				binaryWriter.Write(this.IsValid);
				binaryWriter.Write(this.CreatedAt.ToString("o"));
			}
		}

		/// <summary>
		/// Builds and returns a new record rather than filling this instance. A truncated stream
		/// fails in the BinaryReader calls, a malformed id fails in the Guid constructor, and a
		/// malformed time fails in ParseExact.
		/// </summary>
		public TimedRecord ReadFrom(Stream inStream)
		{
			TimedRecord result;
			using (BinaryReader binaryReader = new BinaryReader(new WrappedStream(inStream)))
			{
				TimedRecord record = new TimedRecord();
				record.MajorVersion = binaryReader.ReadInt32();
				record.MinorVersion = binaryReader.ReadInt32();
				record.RecordId = new Guid(binaryReader.ReadString());
				record.IsValid = binaryReader.ReadBoolean();
				// The "o" format written by WriteTo is culture-independent, so it parses back to
				// the same time.
				record.CreatedAt = DateTime.ParseExact(binaryReader.ReadString(), "o", null);
				result = record;
			}
			return result;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int majorVersion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int minorVersion;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Guid recordId;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isValid;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime createdAt;
	}
	/// <summary>
	/// Its stream layout is the first three fields of TimedRecord: Int32 major, Int32 minor, and
	/// the record id as a length-prefixed string.
	/// </summary>
	internal sealed class SimpleRecord : RecordBase<SimpleRecord>
	{
		public int Major
		{
			get
			{
				int result = this.major;
				return result;
			}
			set
			{
				this.major = value;
			}
		}

		public int Minor
		{
			get
			{
				int result = this.minor;
				return result;
			}
			set
			{
				this.minor = value;
			}
		}

		public Guid RecordId
		{
			get
			{
				Guid result = this.recordId;
				return result;
			}
			set
			{
				this.recordId = value;
			}
		}

		public SimpleRecord()
		{
			// Minor is assigned twice, so Minor ends up holding Constants.rfx, the later value.
			this.Minor = Constants.rfv;
			this.Major = Constants.rfw;
			this.Minor = Constants.rfx;
		}

		public void WriteTo(Stream outStream)
		{
			using (BinaryWriter binaryWriter = new BinaryWriter(new WrappedStream(outStream)))
			{
				binaryWriter.Write(this.Major);
				binaryWriter.Write(this.Minor);
				binaryWriter.Write(this.RecordId.ToString());
			}
		}

		/// <summary>
		/// Returns a new record and leaves this instance unchanged; the read order mirrors WriteTo.
		/// </summary>
		public SimpleRecord ReadFrom(Stream inStream)
		{
			SimpleRecord result;
			using (BinaryReader binaryReader = new BinaryReader(new WrappedStream(inStream)))
			{
				SimpleRecord record = new SimpleRecord();
				record.Major = binaryReader.ReadInt32();
				record.Minor = binaryReader.ReadInt32();
				record.RecordId = new Guid(binaryReader.ReadString());
				result = record;
			}
			return result;
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int major;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int minor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Guid recordId;
	}
	/// <summary>
	/// A GUID paired with a check byte. The byte plus the count of non-zero bytes in the GUID must
	/// be a multiple of 256.
	/// </summary>
	internal sealed class ActivationId
	{
		public Guid GuidValue
		{
			get
			{
				Guid result = this.guidValue;
				return result;
			}
		}

		public byte CheckByte
		{
			get
			{
				byte result = this.checkByte;
				return result;
			}
		}

		static ActivationId()
		{
			// Tests a single character at a time. IgnoreCase lets lowercase hex digits through as
			// well.
			HexDigitRegex = new Regex("[A-F0-9]", RegexOptions.IgnoreCase);
		}

		private ActivationId()
		{
		}

		/// <summary>
		/// Braces, dashes and any other non-hex characters are dropped first. Without a check byte,
		/// exactly 32 hex digits are required and the byte is computed. With one, exactly 34 are
		/// required: the first 32 form the GUID and the last 2 are parsed as the byte, then
		/// verified.
		/// </summary>
		public ActivationId(string value, bool hasCheckByte)
		{
			bool flag = !hasCheckByte;
			if (flag)
			{
				string text = this.ExtractHexDigits(value);
				// The empty test is also covered by the length test, since an empty string never
				// has length 32.
				bool flag2 = Operators.CompareString(text, "", false) == 0 || text.Length != 32;
				if (flag2)
				{
					throw new FormatException("Activation id is not in the correct format.");
				}
				this.guidValue = new Guid(text);
				this.checkByte = this.ComputeCheckByte(this.GuidValue);
				this.isValid = true;
			}
			else
			{
				string text2 = this.ExtractHexDigits(value);
				bool flag3 = Operators.CompareString(text2, "", false) == 0 || text2.Length != 34;
				if (flag3)
				{
					throw new FormatException("Activation id is not in the correct format.");
				}
				this.guidValue = new Guid(text2.Substring(0, 32));
				this.checkByte = byte.Parse(text2.Substring(32, 2), NumberStyles.AllowHexSpecifier);
				// A wrong check byte does not throw; it only leaves isValid false.
				this.isValid = this.IsCheckByteValid(this.GuidValue, this.CheckByte);
			}
		}

		/// <summary>
		/// Guid.ToString gives the dashed "D" form, which reduces to exactly 32 hex digits.
		/// </summary>
		public ActivationId(Guid value) : this(value.ToString(), false)
		{
		}

		private string ExtractHexDigits(string value)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string text = value;
			checked
			{
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					bool flag = ActivationId.HexDigitRegex.IsMatch(c.ToString());
					if (flag)
					{
						stringBuilder.Append(c);
					}
				}
				return stringBuilder.ToString();
			}
		}

		/// <summary>
		/// Counts the non-zero bytes of the 16-byte GUID, adds the check byte, and tests for a
		/// multiple of 256. Example: 16 non-zero bytes plus a check byte of 240 gives 256, which is
		/// valid.
		/// </summary>
		private bool IsCheckByteValid(Guid guid, byte check)
		{
			byte[] array = guid.ToByteArray();
			int num = 0;
			checked
			{
				byte[] array2 = array;
				for (int j = 0; j < array2.Length; j++)
				{
					bool flag = array2[j] != 0;
					num += unchecked(flag ? 1 : 0);
				}
				num += (int)check;
				return num % 256 == 0;
			}
		}

		/// <summary>
		/// The count of non-zero bytes is at most 16. The result is 256 minus the count modulo 256;
		/// for example, 16 non-zero bytes give 240 (0xF0). A result of 256 is folded to 0 so the
		/// cast to byte keeps the value.
		/// </summary>
		private byte ComputeCheckByte(Guid guid)
		{
			int num = 0;
			byte[] array = guid.ToByteArray();
			checked
			{
				byte[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					bool flag = array2[i] != 0;
					num += (flag ? 1 : 0);
				}
				int num2 = 256 - num % 256;
				bool flag2 = num2 == 256;
				if (flag2)
				{
					num2 = 0;
				}
				byte b = (byte)num2;
				return b;
			}
		}

		public override string ToString()
		{
			// Produces "{GUID-XX}" with uppercase hex. Stripping that text back to hex digits
			// leaves 34 digits, so the string round-trips through the constructor with
			// hasCheckByte set to true.
			string text = "{" + this.GuidValue.ToString("D").ToUpperInvariant() + "-" + this.CheckByte.ToString("X2") + "}";
			return text;
		}

		private readonly Guid guidValue;

		private readonly byte checkByte;

		private readonly bool isValid;

		private static readonly Regex HexDigitRegex;
	}
}
