namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	using System;

	/// <summary>
	/// Calls made in a session: the session token goes in each call's query, since the body
	/// carries the call's form or the file.
	/// </summary>
	internal class MediaFireTokenBase : MediaFireBase
	{
		private readonly Token _token;

		public MediaFireTokenBase(Token token)
		{
			this._token = token;
		}

		protected override string GetFullUrl(string path)
		{
			string url = base.GetFullUrl(path);
			return url + (url.Contains("?") ? "&" : "?") + "session_token=" + Uri.EscapeDataString(this._token.SessionToken);
		}
	}
}
