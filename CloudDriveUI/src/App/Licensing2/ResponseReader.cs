/*
 * Decodes a server reply with the public key and updates the stored activation id and licence
 * according to the reply status and the request kind.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using Microsoft.VisualBasic;
using App.Licensing;

namespace App.Licensing2
{
    static class ResponseReader
	{
		public static void ApplyResponse(AppInfo appInfo, LicenseDocument request, Stream response, bool forceRefresh = false)
		{
			var serializer = new SecureSerializer<ResponseRecord>(new RsaPublicKey());

			var bridgeResponse = serializer.Decode(response);
			// Stores the returned activation id, then rewinds past what Decode consumed so the
			// licence writer receives the raw reply from its first byte.
			if (bridgeResponse.Status == ResponseRecord.ResponseStatus.ValidationSuccessWithRefreshedTicket)
			{
				ActivationBridge.GetActivationWriter().Invoke(appInfo, bridgeResponse.ActivationId, forceRefresh);

				response.Seek(0, SeekOrigin.Begin);
				ActivationBridge.GetLicenseWriter().Invoke(appInfo, response);
			}
			else if (bridgeResponse.Status == ResponseRecord.ResponseStatus.ValidationFailureProductMismatch)
			{
				// A product mismatch clears the licence with an empty stream and replaces the
				// activation id with a new random Guid.
				ActivationBridge.GetLicenseWriter().Invoke(appInfo, new MemoryStream(0));
				ActivationBridge.GetActivationWriter().Invoke(appInfo, Guid.NewGuid(), false);
            }

            // This check is separate from the chain above: a successful transfer clears the local
            // licence and activation id in the same way.
            if (request.Kind == LicenseDocument.LicenseKind.TransferLicense
				&& bridgeResponse.Status == ResponseRecord.ResponseStatus.Success)
			{
				ActivationBridge.GetLicenseWriter().Invoke(appInfo, new MemoryStream(0));
				ActivationBridge.GetActivationWriter().Invoke(appInfo, Guid.NewGuid(), false);
			}
		}
	}
}
