using System.Drawing.Imaging;
using System.Globalization;
using System.IO.Compression;
using Microsoft.VisualBasic;
using App.Licensing;

namespace App.Licensing2
{
    static class RequestBuilder
	{
		#region Bridge-to-Entity Conversion Methods

		/// <summary>
		/// Builds the request entity for activation, transfer, deactivation or validation; hardware
		/// records are added only when their source returns a value.
		/// </summary>
		public static LicenseDocument BuildRequest(AppInfo appInfo, LicenseDocument.LicenseKind kind, bool includeLicenseGuid, bool isTrial = false)
		{
			LicenseDocument entity = new LicenseDocument();

			var hasClient = ActivationBridge.GetPlatformHost() != null;
			var type = kind;

			//
			// When validating, use the platform host's product id if there is a host.
			//
			bool actualHasClient = (hasClient && (type == LicenseDocument.LicenseKind.Reactivate));
			// The host's product id is used only for Reactivate requests; every other kind reads it
			// through the activation reader, even when a host exists.
			if (actualHasClient)
			{
				entity.ProductId = ActivationBridge.GetPlatformHost().Identifier;
			}
			else
			{
				entity.ProductId = ActivationBridge.GetActivationReader().Invoke(appInfo).GetActivationId();
			}


			// Set when any hardware record is added, but nothing later in this method reads it.
			bool hasMetadata = false;


			//
			// Gather miscellaneous metadata.
			//
			if (includeLicenseGuid)
			{
				var agent = appInfo as GuidedAppInfo;
				var agentId = agent?.GetLicenseGuid();
				// Skipped when appInfo is not a GuidedAppInfo or it returns no guid, so the
				// request then has no serial record.
				if (agentId.HasValue)
				{
					entity.AddRecord(new ActivationRecord(ItemKind.SerialNumber, agentId.Value.ToString()));
				}
			}


			//
			// BIOS release date.
			//
			{
				var releaseDate = HardwareInfo.GetBiosReleaseDate();
				if (releaseDate.HasValue)
				{
					var ts = releaseDate.Value;

					// Formatted with the invariant culture so the text does not change with the
					// machine's regional settings.
					entity.AddRecord(new ActivationRecord(ItemKind.Date, ts.ToString(CultureInfo.InvariantCulture)));

					hasMetadata = true;
				}
			}

			{
				var baseBoardSerial = HardwareInfo.GetBaseBoardSerial();
				if (baseBoardSerial != null)
				{
					entity.AddRecord(new ActivationRecord(ItemKind.BaseBoardSerial, baseBoardSerial));

					hasMetadata = true;
				}
			}

			{
				var driveSerial = HardwareInfo.GetSystemDriveSerial();

				// Both null and empty drive serials are skipped; the base board serial is skipped
				// only when it is null.
				if (!string.IsNullOrEmpty(driveSerial))
				{
					var curT = driveSerial;
					hasMetadata = true;

					entity.AddRecord(new ActivationRecord(ItemKind.TransientID, curT));
				}
			}


			//
			// Insert the base cloud ID.
			//
			entity.AddRecord(new ActivationRecord(ItemKind.BaseCloudId, entity.ProductId.ToString()));


			//
			// Host name.
			//
			{
				var customRegData = HardwareInfo.GetHostName();
				if (!string.IsNullOrEmpty(customRegData))
				{
					entity.AddRecord(new ActivationRecord(ItemKind.CustomRegData, customRegData));

				}
			}


			// The Email field carries the application version string, not an address.
			entity.Email = appInfo.GetVersion().ToString();
			entity.Tier = appInfo.GetStatus();
			entity.Kind = kind;
			entity.IsTrial = isTrial;
			entity.Name = appInfo.GetRegistryName();

			return entity;
		}

		/// <summary>
		/// Copies only the install id from the response; the format version and licence type come
		/// from LicenseDefaults.
		/// </summary>
		public static LicenseData BuildValidationRecord(ResponseRecord response)
		{
			var entity = new LicenseData();
			entity.InstallId = response.InstallId;
			entity.FormatVersion = LicenseDefaults.DataFormatVersion;
			entity.LicenseType = LicenseDefaults.DefaultLicenseType;
			return entity;
		}

		#endregion
	}
}
