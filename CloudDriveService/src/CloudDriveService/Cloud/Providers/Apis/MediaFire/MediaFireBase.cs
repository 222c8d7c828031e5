namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Net;
	using System.Text;
	using System.Web;
	using CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi;
	using CloudDriveService.Cloud.Providers.Apis.MediaFire.Info;

	/// <summary>
	/// MediaFire API calls: a path under the API's address, a form or file body, and a JSON reply
	/// whose "response" member is the call's result.
	/// </summary>
	internal class MediaFireBase : HttpApiBase
	{
		private const string BaseUrl = "https://www.mediafire.com/api/1.5/";

		/// <summary>
		/// The application id and API key that MediaFire issued for this program; they sign the
		/// session-token request. The first commit does not hold them, so they are set before use.
		/// </summary>
		public static string AppId { get; set; }
		public static string ApiKey { get; set; }

		/// <summary>
		/// The path may start with a slash or not.
		/// </summary>
		protected virtual string GetFullUrl(string path)
		{
			return BaseUrl + path.TrimStart('/');
		}

		/// <summary>
		/// Runs the call and returns the reply's response. With retry, a call that got no reply or a
		/// server error (5xx) is made once more.
		/// </summary>
		protected T RequestBlock<T>(string path, Func<HttpWebRequest, ResponseContainer<T>> func, bool retry = true)
		{
			for (int attempt = 1; ; attempt++)
			{
				try
				{
					return base.RequestBlock(this.GetFullUrl(path), func, NotFoundBehavior.ThrowException).response;
				}
				catch (HttpProtocolException ex) when (retry && attempt == 1 && (ex.StatusCode == 0 || (int)ex.StatusCode >= 500))
				{
				}
			}
		}

		protected void PreparePostForm(HttpWebRequest request, List<KeyValuePair<string, string>> parameters)
		{
			this.PreparePostForm(request, parameters.ToArray());
		}

		protected void PreparePostForm(HttpWebRequest request, params KeyValuePair<string, string>[] parameters)
		{
			byte[] body = Encoding.UTF8.GetBytes(FormatParameters(parameters));
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = body.Length;
			using (var stream = request.GetRequestStream())
				stream.Write(body, 0, body.Length);
		}

		/// <summary>
		/// The path with the parameters as its query; a null value is sent empty.
		/// </summary>
		protected string FormatUrl(string path, params KeyValuePair<string, string>[] parameters)
		{
			return path + "?" + FormatParameters(parameters);
		}

		private static string FormatParameters(KeyValuePair<string, string>[] parameters)
		{
			return string.Join("&", parameters.Select(p => HttpUtility.UrlEncode(p.Key) + "=" + HttpUtility.UrlEncode(p.Value ?? "")));
		}
	}
}
