/*
 * Wraps the account-limits call of the user API. The constructor hands a Token to
 * MediaFireTokenBase, and GetLimits posts a form asking for JSON, then deserializes the reply into
 * a ResponseContainer that RequestBlock unwraps into the returned GetLimitsResponse.
 */
namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	using System.Collections.Generic;
	using System.IO;
	using System.Net;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info.User;
	using Newtonsoft.Json;

	/// <summary>
	/// Provides access to user API.
	/// </summary>
	/// <remarks>
	/// Docs: http://developers.mediafire.com/index.php/User
	/// </remarks>
	internal sealed class User : MediaFireTokenBase
	{
		#region Constructors

		public User(Token token)
			: base(token)
		{
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the account limits.
		/// </summary>
		/// <remarks>
		/// Docs: http://developers.mediafire.com/index.php/User/get_limits
		/// </remarks>
		public GetLimitsResponse GetLimits()
		{
			// The callback prepares and sends the request itself; the trailing false is passed to
			// RequestBlock unchanged.
			return RequestBlock("user/get_limits.php", request =>
			{
				PreparePostForm(request, new KeyValuePair<string, string>("response_format", "json"));

				ResponseContainer<GetLimitsResponse> result;
				// The nested using blocks close the reader, stream and response even when
				// deserializing throws.
				using (WebResponse response = request.GetResponse())
				using (Stream stream = response.GetResponseStream())
				using (StreamReader reader = new StreamReader(stream))
				{
					result = JsonConvert.DeserializeObject<ResponseContainer<GetLimitsResponse>>(reader.ReadToEnd());
				}

				return result;
			}, false);
		}
		#endregion
	}
}
