namespace CloudDriveService.Cloud.Providers.Apis.MediaFire
{
	/// <summary>
	/// A MediaFire session: the token that UserSession got for the account.
	/// </summary>
	internal sealed class Token
	{
		public Token(string sessionToken)
		{
			this.SessionToken = sessionToken;
		}

		public string SessionToken { get; private set; }
	}
}
