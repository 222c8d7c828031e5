using System;
using System.IO;
using App.Licensing2;

namespace App.Licensing
{
	/// <summary>
	/// Reply of the licence server. It comes signed, and the whole signed reply is what is stored
	/// as the licence.
	/// </summary>
	internal sealed class ResponseRecord : BinarySerializable<ResponseRecord>
	{
		public ResponseStatus Status;
		public Guid ActivationId;
		public Guid InstallId;
		public LicenseType ProductLicenseType;
		public DateTime? TrialExpirationDate;

		#region Serialization

		/// <summary>
		/// Serialize to stream.
		/// </summary>
		/// <param name="ms"></param>
		public void Serialize(Stream ms)
		{
			using (var writer = new BinaryWriter(new StreamWrapper(ms)))
			{
				writer.Write((int)Status);
				writer.Write(ActivationId.ToString());
				writer.Write(InstallId.ToString());
				writer.Write((int)ProductLicenseType);
				// A presence flag precedes the optional date; ToBinary keeps its DateTimeKind.
				writer.Write(TrialExpirationDate.HasValue);
				if (TrialExpirationDate.HasValue)
					writer.Write(TrialExpirationDate.Value.ToBinary());
			}
		}

		/// <summary>
		/// Deserialize from stream.
		/// </summary>
		/// <param name="ms"></param>
		public ResponseRecord Deserialize(Stream ms)
		{
			var record = new ResponseRecord();

			using (var reader = new BinaryReader(new StreamWrapper(ms)))
			{
				record.Status = (ResponseStatus)reader.ReadInt32();
				record.ActivationId = new Guid(reader.ReadString());
				record.InstallId = new Guid(reader.ReadString());
				record.ProductLicenseType = (LicenseType)reader.ReadInt32();
				if (reader.ReadBoolean())
					record.TrialExpirationDate = DateTime.FromBinary(reader.ReadInt64());
			}

			return record;
		}

		#endregion

		/// <summary>
		/// Outcome of a request. ResponseReader stores the licence on
		/// ValidationSuccessWithRefreshedTicket, clears it on ValidationFailureProductMismatch,
		/// and clears it after a transfer that ends in Success.
		/// </summary>
		public enum ResponseStatus
		{
			Success = 0,
			ValidationSuccessWithRefreshedTicket = 1,
			Expired = 2,
			ServerError = 3,
			ValidationFailureProductMismatch = 5,
		}

		public enum LicenseType
		{
			RetailLicense = 0,
			TrialLicense = 1,
		}
	}
}
