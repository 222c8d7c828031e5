using System;
using System.IO;
using App.Licensing;

namespace App.Licensing2
{
	/// <summary>
	/// Reads a stored licence for the licence manager, and carries the licence state that the
	/// main window shows.
	/// </summary>
	internal static class Licensing3
	{
		/// <summary>
		/// Verifies and decodes a licence, which is a signed server reply as ResponseReader stores
		/// it. The stream is read from its start. A missing or empty stream gives
		/// IndicatedLicenseFileDidntExist; a reply that fails to verify or decode, or that reports a
		/// failure, gives no licence, and throws instead when throwOnError is set.
		/// </summary>
		public static LicenseCheckResult ReadLicense(AppInfo appInfo, Stream license, bool throwOnError)
		{
			LicenseCheckResult result = new LicenseCheckResult();
			result.ExistingLicenseFoundResult = LicenseLoadResult.IndicatedLicenseFileDidntExist;
			if (license == null || license.Length == 0)
				return result;

			result.ExistingLicenseFoundResult = LicenseLoadResult.LicenseActivatedAndTrialinformationWasInvalid;
			ResponseRecord record;
			try
			{
				license.Seek(0, SeekOrigin.Begin);
				record = new SecureSerializer<ResponseRecord>(new RsaPublicKey()).Decode(license);
			}
			catch (Exception) when (!throwOnError)
			{
				return result;
			}

			if (record.Status == ResponseRecord.ResponseStatus.ValidationFailureProductMismatch || record.Status == ResponseRecord.ResponseStatus.ServerError)
				return result;

			LicenseInformation info = new LicenseInformation();
			info.TrialExpirationDate = record.TrialExpirationDate;
			info.ProductLicenseType = record.ProductLicenseType;
			info.Status = record.Status;
			info.ActivationID = record.ActivationId.ToString();

			result.ExistingLicenseFound = true;
			result.ExistingLicenseFoundResult = LicenseLoadResult.LicenseLoaded;
			result.LicenseInformation = info;
			return result;
		}

		/// <summary>
		/// LicenseInformation is null unless ExistingLicenseFound is set.
		/// </summary>
		public struct LicenseCheckResult
		{
			public bool ExistingLicenseFound;
			public LicenseLoadResult ExistingLicenseFoundResult;
			public LicenseInformation LicenseInformation;
		}

		/// <summary>
		/// Zero, the default of a LicenseCheckResult, means no licence is stored.
		/// </summary>
		public enum LicenseLoadResult
		{
			IndicatedLicenseFileDidntExist = 0,
			LicenseActivatedAndTrialinformationWasInvalid = 1,
			LicenseLoaded = 2,
		}

		public sealed class LicenseInformation
		{
			public DateTime? TrialExpirationDate;
			public ResponseRecord.LicenseType ProductLicenseType;
			public ResponseRecord.ResponseStatus Status;
			public string ActivationID;
		}

		/// <summary>
		/// A licence state with the time it runs to, as the main window shows it.
		/// </summary>
		public struct LicenseState
		{
			private LicenseStates state;
			private DateTime? until;

			/// <summary>
			/// Sets the time (UTC) the state runs to.
			/// </summary>
			public void dpn(DateTime? value)
			{
				until = value;
			}

			public void dpl(LicenseStates value)
			{
				state = value;
			}

			public LicenseStates GetState()
			{
				return state;
			}

			/// <summary>
			/// Time left until the time set with dpn, negative once it has passed; null when none
			/// is set.
			/// </summary>
			public TimeSpan? dpm()
			{
				if (!until.HasValue)
					return null;
				return until.Value - DateTime.UtcNow;
			}
		}

		public enum LicenseStates
		{
			NotCheckedYet = 0,
			NotConnected,
			NoUpdateAvailable,
			UpdateAvailable,
			LicenseError,
			BeingChecked,
			Valid,
			NoLicense,
			TrialExpired,
			DifferentVersion,
			NeedsTransfer,
			InvalidLicense,
		}
	}
}
