/*
 * Obtains and renews session tokens for the user API. The class derives from MediaFireBase and
 * takes no Token. GetSessionToken signs the login with a hex SHA-1 hash of the email, password,
 * application id and API key, then posts them with the signature. RenewSessionToken posts an
 * existing token instead. Both ask for JSON and deserialize the body into a ResponseContainer that
 * RequestBlock unwraps into the returned response type.
 */
namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using System.Security.Cryptography;
	using System.Text;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info.User;
	using Newtonsoft.Json;

	/// <summary>
	/// Provides access to user session API.
	/// </summary>
	/// <remarks>
	/// Docs: http://developers.mediafire.com/index.php/UserSession
	/// </remarks>
	internal sealed class UserSession : MediaFireBase
	{
		#region Fields
		/// <summary>
		/// One SHA1 instance is created per UserSession and reused by every GetSessionToken call
		/// through ComputeHash.
		/// </summary>
		private SHA1 _sha1 = SHA1.Create();
		#endregion

		#region Methods

		/// <summary>
		/// Get a session token that will be used instead of email/password for calls such as user/get_info and get_avatar.
		/// </summary>
		/// <remarks>
		/// Docs: http://developers.mediafire.com/index.php/UserSession/get_session_token
		/// </remarks>
		public GetSessionTokenResponse GetSessionToken(string email, string password)
		{
			// The parts are joined with no separators in this exact order: email, password, AppId,
			// ApiKey. Reordering them or adding delimiters yields a different signature.
			string signatureText = email + password + MediaFireBase.AppId + MediaFireBase.ApiKey;
			// The signature is computed once, before RequestBlock runs, so the callback only sends
			// the finished value.
			string signature = ComputeHash(signatureText, this._sha1);
			return this.RequestBlock("user/get_session_token.php", request =>
			{
				this.PreparePostForm(request,
					new KeyValuePair<string, string>("email", email),
					new KeyValuePair<string, string>("password", password),
					new KeyValuePair<string, string>("application_id", MediaFireBase.AppId),
					new KeyValuePair<string, string>("signature", signature),
					new KeyValuePair<string, string>("token_version", "1"),
					new KeyValuePair<string, string>("response_format", "json"));

				ResponseContainer<GetSessionTokenResponse> result;
				using(WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					result = JsonConvert.DeserializeObject<ResponseContainer<GetSessionTokenResponse>>(reader.ReadToEnd());
				}

				return result;
			});
		}

		/// <summary>
		/// Renews outdated or soon to be expired session token and generates a new one.
		/// </summary>
		/// <remarks>
		/// Docs: http://developers.mediafire.com/index.php/UserSession/renew_session_token
		/// </remarks>
		public RenewSessionTokenResponse RenewSessionToken(string sessionToken)
		{
			return this.RequestBlock("user/renew_session_token.php", request =>
			{
				// Renewal sends only the current token, with no signature or credentials.
				this.PreparePostForm(request,
					new KeyValuePair<string, string>("session_token", sessionToken),
					new KeyValuePair<string, string>("response_format", "json"));

				ResponseContainer<RenewSessionTokenResponse> result;
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					result = JsonConvert.DeserializeObject<ResponseContainer<RenewSessionTokenResponse>>(reader.ReadToEnd());
				}

				return result;
			});
		}

		/// <summary>
		/// Encodes the text as UTF-8, hashes the bytes with the given algorithm and turns the
		/// digest into text with CoveUtil.Str.HexFromBytes.
		/// </summary>
		private string ComputeHash(string text, HashAlgorithm algorithm)
		{
			return CoveUtil.Str.HexFromBytes(algorithm.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
		#endregion
	}
}
