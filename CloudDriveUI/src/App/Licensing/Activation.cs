/*
 * Stores persisted activation state, parses and checks activation ids, and carries RSA key XML for
 * licensing. LicenseData writes a format version, license type and install id to a binary stream
 * and reads them back in the same order. ActivationId2 strips a string down to its hex digits and
 * reads a 32-digit GUID plus an optional two-digit checksum. That checksum is derived from the
 * count of nonzero GUID bytes. The key classes only hand two strings to KeyBase, which keeps them
 * in read-only fields.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using App.Licensing2;

namespace App.Licensing
{
	/// <summary>
	/// Activation state file.
	/// </summary>
	internal sealed class LicenseData : BinarySerializable<LicenseData>
	{
		/// <summary>
		/// Starts from the values in LicenseDefaults; InstallId stays Guid.Empty until a caller
		/// sets it.
		/// </summary>
		public LicenseData()
		{
			this.LicenseType = LicenseDefaults.VersionHighest;
			this.FormatVersion = LicenseDefaults.DataFormatVersion;
			this.LicenseType = LicenseDefaults.DefaultLicenseType;
		}

		/// <summary>
		/// Format version.
		/// </summary>
		public int FormatVersion
		{
			get;
			set;
		}

		/// <summary>
		/// License type.
		/// </summary>
		public int LicenseType
		{
			get;
			set;
		}

		/// <summary>
		/// Installation id.
		/// </summary>
		public Guid InstallId
		{
			get;
			set;
		}

		#region Serialization

		/// <summary>
		/// Serialize to stream.
		/// </summary>
		/// <param name="ms"></param>
		public void Serialize(Stream ms)
		{
			// This field order is the stored layout: an Int32 format version, an Int32 license
			// type, then the install id as a length-prefixed GUID string. Deserialize reads the
			// same order, so the two methods must change together.
			using (var writer = new BinaryWriter(new StreamWrapper(ms)))
			{
				writer.Write(FormatVersion);
				writer.Write(LicenseType);
				writer.Write(InstallId.ToString());
			}
		}

		/// <summary>
		/// Deserialize from stream.
		/// </summary>
		/// <param name="ms"></param>
		public LicenseData Deserialize(Stream ms)
		{
			// Builds and returns a new object and leaves the instance it is called on unchanged.
			var state = new LicenseData();

			using (var reader = new BinaryReader(new StreamWrapper(ms)))
			{
				state.FormatVersion = reader.ReadInt32();
				state.LicenseType = reader.ReadInt32();
				state.InstallId = new Guid(reader.ReadString());
			}

			return state;
		}

		#endregion
	}

	/// <summary>
	/// Activation id with a checksum byte.
	/// </summary>
	internal sealed class ActivationId2
	{
		private static readonly Regex RegExpHex = new Regex("[A-F0-9]", RegexOptions.IgnoreCase);

		private Guid _id;
		private byte _version;
		private bool _isValid;

		public Guid Identifier { get { return _id; } }
		public byte Checksum { get { return _version; } }
		public bool IsValid { get { return _isValid; } }

		private ActivationId2()
		{
		}

		/// <summary>
		/// Create activation id from formatted string.
		/// </summary>
		/// <param name="s"></param>
		public ActivationId2(string s, bool extendedId)
		{
			if (extendedId)
			{
				// The extended form is 32 GUID digits followed by 2 checksum digits. ToString
				// output reduces to exactly 34 digits here because Sanitize drops its braces and
				// dashes.
				string x = Sanitize(s);
				if (x == "" || x.Length != 34)
					throw new FormatException("Activation id is not in the correct format.");
				_id = new Guid(x.Substring(0,32));
				// Parses the last two digits as hex, so "F0" gives 240. A checksum mismatch only
				// makes IsValid false and throws nothing.
				_version = byte.Parse(x.Substring(32, 2), NumberStyles.AllowHexSpecifier);
				_isValid = Validate(_id, _version);
			}
			else
			{
				// The plain form carries no checksum, so one is computed and the id is always
				// marked valid.
				string x = Sanitize(s);
				if (x == "" || x.Length != 32)
					throw new FormatException("Activation id is not in the correct format.");
				_id = new Guid(x);
				_version = Calc(_id);
				_isValid = true;
			}
		}

		/// <summary>
		/// Convert Guid to a compatible ActivationId2.
		/// </summary>
		/// <param name="g"></param>
		public ActivationId2(Guid g)
			: this(g.ToString(), false)
		{
		}

		/// <summary>
		/// Keeps hex digits of either case in their original order and drops every other character,
		/// so dashes, braces, spaces and stray letters vanish before the length check.
		/// </summary>
		private string Sanitize(string s)
		{
			StringBuilder builder = new StringBuilder();
			foreach (var c in s)
			{
				if (RegExpHex.IsMatch(c.ToString()))
					builder.Append(c);
			}

			string x = builder.ToString();
			return x;
		}

		/// <summary>
		/// Counts the nonzero bytes of the 16-byte GUID (0 to 16), adds the checksum, and accepts
		/// the id when the sum is a multiple of 256. For example, a GUID with all 16 bytes nonzero
		/// needs checksum 240, since 16 + 240 = 256.
		/// </summary>
		private bool Validate(Guid g, byte version)
		{
			var bytes = g.ToByteArray();

			int n = 0;
			foreach (var b in bytes)
				n += (b != 0) ? 1 : 0;
			n += version;

			return (n % 0x100) == 0;
		}

		private byte Calc(Guid g)
		{
			int n = 0;
			var bytes = g.ToByteArray();
			foreach (var b in bytes)
				n += (b != 0) ? 1 : 0;

			// Picks the value that lifts the count to 256: 16 nonzero bytes gives 256 - 16 = 240.
			// A count of 0 would give 256, which does not fit in a byte, so it becomes 0.
			int version = 0x100 - (n % 0x100);
			if (version == 0x100)
				version = 0;

			return (byte)version;
		}

		public static ActivationId2 Empty
		{
			get
			{
				// Each read of Empty returns a new object whose IsValid is set to false directly.
				ActivationId2 id = new ActivationId2();
				id._id = Guid.Empty;
				id._version = 0xff;
				id._isValid = false;
				return id;
			}
		}

		public override string ToString()
		{
			// Produces, inside braces, the uppercase dashed GUID, a dash and the two-digit
			// uppercase hex checksum; the extended constructor parses this back.
			string s = "{" + Identifier.ToString("D").ToUpperInvariant() + "-" + Checksum.ToString("X2") + "}";
			return s;
		}
	}

	/// <summary>
	/// Classic RSA key.
	/// </summary>
	internal sealed class RsaPublicKey : KeyBase
	{
		/// <summary>
		/// Passes the public-key XML as keyXml and an empty string as passphrase.
		/// </summary>
		public RsaPublicKey() : base(
			// Modulus
			@"<RSAKeyValue><Modulus>r/ObP2uY5XYhvxm8E7YaJb4/m0D1gitvC+hZUUZdOB8pMeePPaSnExtnpqxDUV3XhfZfs/CQNLRTTiMALrpV/Okmy8rJ1ElbyLef69xLwifJCxX9oMEpzgaB50VtMCG+BFHSIc9EIjes+YbNTwLfCILcig9firzSiYSeg05w4/4fn6O1Wckln8hgH9vYgOowROySG5djj+hRHfJbQ3QVD4WQk5BBCQHA4K1he194qCzv9wfhr33qi7tQAHaGW+Hg1JUr1DHnyBtrROnLzTClKU+7gHCAcwGFsheXL/nqgZeQVHjVvbvzYuO9pbDzQT9gQkMWZ8Rja08nk1g6858Whs+G+pDTA9DGIX1DVd/aKd74Sg8qf6B/ELvrRhPmKum8tPxQxy1dIAev3XHeXEcszSsJ5uZPSom2NeeT06/0HWsAU1b9GPBPR3ZLOGqTuQwLczXloQ+k9eRTGBE1y0ab08WfYtjQgqlzpg5qZzysQZmdqkClo/hp3bnFm8qtll5Aow9Iay88AmxkClUjaSn8akdemG3OFt4o8qy8neRiR6cFLD3afhnDsYLw2/atSbaZW2veXThTTnRhDCASOUSvo2/mHOc0DYjREZfjaQbmTL+ocEI2nzFXivNdGErQqwDkU9pmeLqyfFqlcdZK8gsGtMWbnJBK4zN8pjrWfzdYwiE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",

			// Private part
			"")
		{
		}
	}

	/// <summary>
	/// RSA key pair.
	/// </summary>
	internal sealed class RsaKeyPairXml : KeyBase
	{
		public RsaKeyPairXml() : base(
			// Modulus
			@"<RSAKeyValue><Modulus>1ChDZ3Vvl38VV1F1oDEN06EDncYyQDJLo0cR9jGmLSyuQicmkaIE9SPduK4YzXFA2iR5rGdt5s+hZX7X1rVe0R5VIBYmqY7LSUsVND8wHux9LwsUGFerp3Z2FpXhFa8TEeXLmoIRSNHAHCzAYB24HqCGm9NUFN+zQbidh9PdFBof3K7k5jlmm+H2AZIlTb07vUttvQA9X9hRFy5C6we5nrswoqhAgaKEpaPSwE1O2k5kgj9JtpX3Mz8irLYUxblLse+XRERiiOR5qUVZm7SXY/eaIsO7ThEGRjHvhTp6mFxX/nTF/nevlqTTKXgGXb3v7bIdOvStlVFcCDG0j7Ecg4+ppisRIQO3H8y7ybt8/opurmypHebWC89E+L1wRGEL0T2UT8t15hC0+WOW+phcyEZbU8ukDfCxyBqkgH/lK3ZeK0BMdDNozES12IFbBt1/v1BlH7vpVFt1WZBuyevGlzSb5hMN+8mKIjO4rj5onKAdpTkFPgxW8g44d/15tWm0rTGgorutKEvqR3qDJmInlZdr54V0cEZ0Gu2PSiIsT9S+t6aqIMVBIW/JjoQm8KWmkpvc6rqV4azc2wGiBbBQemO/MrxGXc+zsU+TlXKkqQuKOYIszuzpQ+RNpkmYY7HR3UC1cWlsSGWqXmrZ+kWEToEhg9cl7L/7m0x6XGliIJM=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>",

			// Private key
			"RSA_PRIVATE_KEY_XML_PLACEHOLDER")
		{
		}
	}

	/// <summary>
	/// RSA key.
	/// </summary>
	internal abstract class KeyBase
	{
		public readonly byte[] entropy = new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00};
		public readonly string keyXml;
		public readonly string passphrase;

		/// <summary>
		/// Stores the first argument as keyXml and the second as passphrase; both fields are
		/// read-only after construction.
		/// </summary>
		public KeyBase(string publicKey, string privateKey)
		{
			keyXml = publicKey;
			passphrase = privateKey;
		}
	}
}
