namespace CloudDriveService.Cloud.Providers.Apis.MediaFire.Info.User
{
	internal sealed class GetSessionTokenResponse
	{
		public string session_token;
	}

	internal sealed class RenewSessionTokenResponse
	{
		public string session_token;
	}

	internal sealed class GetLimitsResponse
	{
		public Limits limits;

		/// <summary>
		/// Sizes in bytes.
		/// </summary>
		internal sealed class Limits
		{
			public long max_upload_size;
			public long storage_limit;
		}
	}
}
