/*
 * Describes a license document (product, trial flag, kind, name, email, tier) with a list of
 * activation records, and defines its binary layout. Serialize writes the header through one
 * writer, then lets each ActivationRecord append itself to the same stream. Deserialize reads the
 * header, takes the record count from it and reads that many records in turn. The header layout,
 * the count and the record order must therefore stay in step. ActivationRecord equality depends on
 * status and owner only.
 */
using System;
using System.Linq;
using System.IO;
using App.Licensing2;

namespace App.Licensing
{
	/// <summary>
	/// License key.
	/// </summary>
	internal sealed class LicenseDocument : BinarySerializable<LicenseDocument>
	{
		public ActivationRecord[] Records;
		private DateTime    _timestamp;

		public Guid         ProductId;
		public bool         IsTrial;
		public LicenseKind  Kind;
		public string       Name;
		public string       Email;
		public AppInfo.LicenseStatus Tier;

		public int Version
		{
			get;
			private set;
		}

		public int MinimumVersion
		{
			get;
			set;
		}

		public Guid LicenseId
		{
			get;
			private set;
		}

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public LicenseDocument()
		{
			// A fresh document gets a new random LicenseId, no records and the current UTC time;
			// Deserialize replaces all of these with stored values.
			MinimumVersion = LicenseDefaults.VersionHighest;
			Version = LicenseDefaults.DocumentVersion;
			LicenseId = Guid.NewGuid();
			Records = new ActivationRecord[0];
			IssuedUtc = DateTime.UtcNow;
		}

		#endregion

		#region Licenses

		/// <summary>
		/// Add an activation record to the key.
		/// </summary>
		/// <param name="record"></param>
		public void AddRecord(ActivationRecord record)
		{
			// Grows the array by one element on every call by copying it, and does not check for
			// duplicates.
			Array.Resize(ref Records, Records.Length + 1);
			Records[Records.Length - 1] = record;
		}

		#endregion

		#region Timestamp

		/// <summary>
		/// Get the timestamp in UTC.
		/// </summary>
		public DateTime IssuedUtc
		{
			get
			{
				return _timestamp;
			}
			private set
			{
				_timestamp = value;
			}
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Serialize to stream.
		/// </summary>
		/// <param name="ms"></param>
		public void Serialize(Stream ms)
		{
			using (var writer = new BinaryWriter(new StreamWrapper(ms)))
			{
				writer.Write(Version);
				writer.Write(MinimumVersion);
				writer.Write(LicenseId.ToString());
				writer.Write(IssuedUtc.ToBinary());
				writer.Write(ProductId.ToString());
				writer.Write(IsTrial);
				writer.Write((int)Kind);
				// Each nullable string is stored as a bool flag followed by the string only when
				// the flag is true, so null and empty stay distinct.
				writer.Write(Name != null);
				if (Name != null)
					writer.Write(Name);
				writer.Write(Email != null);
				if (Email != null)
					writer.Write(Email);
				writer.Write((int)Tier);
				// The count is written before any record; a null array is stored as zero records.
				if (Records != null)
					writer.Write(Records.Length);
				else
					writer.Write(0);
			}

			// Records are written after the header writer is disposed, each through its own writer
			// on ms.
			if (Records != null)
			{
				foreach (var record in Records)
					record.Serialize(ms);
			}
		}

		/// <summary>
		/// Deserialize from stream.
		/// </summary>
		/// <param name="ms"></param>
		public LicenseDocument Deserialize(Stream ms)
		{
			var key = new LicenseDocument();
			int n;

			using (var reader = new BinaryReader(new StreamWrapper(ms)))
			{
				key.Version             = reader.ReadInt32();
				// Streams with a Version below 2 have no MinimumVersion field, so the reader skips
				// it and uses 2.
				if (key.Version >= 2)
					key.MinimumVersion = reader.ReadInt32();
				else
					key.MinimumVersion = 2;
				key.LicenseId           = new Guid(reader.ReadString());
				key.IssuedUtc           = DateTime.FromBinary(reader.ReadInt64());
				key.ProductId           = new Guid(reader.ReadString());
				key.IsTrial             = reader.ReadBoolean();
				// Enum values are stored as raw ints, so renumbering LicenseKind or the tier enum
				// changes how existing data is read back.
				key.Kind                = (LicenseKind)reader.ReadInt32();
				if (reader.ReadBoolean())
					key.Name            = reader.ReadString();
				if (reader.ReadBoolean())
					key.Email           = reader.ReadString();
				key.Tier = (AppInfo.LicenseStatus)reader.ReadInt32();
				n = reader.ReadInt32();
				// A negative count read from the stream makes this allocation throw
				// OverflowException.
				key.Records = new ActivationRecord[n];
			}

			for (int i = 0; i < n; i++)
			{
				// This instance exists only to call Deserialize, which returns a new record read
				// from ms at the position left after the header.
				ActivationRecord record = Activator.CreateInstance<ActivationRecord>();
				key.Records[i] = record.Deserialize(ms);
			}
			return key;
		}

		#endregion

		/// <summary>
		/// License kind.
		/// </summary>
		public enum LicenseKind
		{
			/// <summary>
			/// Activation with an activation id.
			/// </summary>
			Reactivate = 0,

			/// <summary>
			/// Trial start.
			/// </summary>
			StartTrial = 1,

			/// <summary>
			/// Licence transfer to this computer.
			/// </summary>
			TransferLicense = 2,

			/// <summary>
			/// Licence deactivation.
			/// </summary>
			DeactivateLicense = 3,
		}
	}

	/// <summary>
	/// Activation record.
	/// </summary>
	internal sealed class ActivationRecord : BinarySerializable<ActivationRecord>
	{
		public ItemKind Status;
		public string   Owner;

		public ActivationRecord()
		{
		}

		public ActivationRecord(ItemKind status, string owner)
		{
			Status = status;
			Owner = owner;
		}

		#region Serialization

		/// <summary>
		/// Serialize to stream.
		/// </summary>
		/// <param name="ms"></param>
		public void Serialize(Stream ms)
		{
			using (var writer = new BinaryWriter(new StreamWrapper(ms)))
			{
				// The layout is an Int32 status, a bool flag, then the owner string only when the
				// flag is true.
				writer.Write((int)Status);
				writer.Write(Owner != null);
				if (Owner != null)
					writer.Write(Owner);
			}
		}

		/// <summary>
		/// Deserialize from stream.
		/// </summary>
		/// <param name="ms"></param>
		public ActivationRecord Deserialize(Stream ms)
		{
			var record = new ActivationRecord();

			using (var reader = new BinaryReader(new StreamWrapper(ms)))
			{
				record.Status = (ItemKind)reader.ReadInt32();
				if (reader.ReadBoolean())
					record.Owner = reader.ReadString();
			}

			return record;
		}

		#endregion

		public override bool Equals(object obj)
		{
			var other = obj as ActivationRecord;
			if (other == null)
				return false;

			// Treats a null Owner as equal to an empty one under ordinal comparison. For example,
			// new ActivationRecord(s, null) equals new ActivationRecord(s, "").
			return Status == other.Status && string.Equals(Owner ?? "", other.Owner ?? "", StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			// Uses the same null-to-empty rule as Equals, so records that compare equal also hash
			// equal.
			return Status.GetHashCode() ^ (Owner ?? "").GetHashCode();
		}
	}
}
