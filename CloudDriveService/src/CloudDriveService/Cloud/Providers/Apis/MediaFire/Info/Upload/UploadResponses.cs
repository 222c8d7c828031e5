namespace CloudDriveService.Cloud.Providers.Apis.MediaFire.Info.Upload
{
	/// <summary>
	/// file_exists is "yes" or "no"; duplicate_quickkey names the file already there.
	/// </summary>
	internal sealed class CheckResponse
	{
		public string file_exists;
		public string duplicate_quickkey;
	}

	internal sealed class PollUploadResponse
	{
		public DoUpload doupload;
	}

	internal sealed class SimpleResponse
	{
		public DoUpload doupload;
	}

	/// <summary>
	/// An upload: result 0 when it was taken; key to poll it by; status 99 once it is done, with
	/// the file's quickkey.
	/// </summary>
	internal sealed class DoUpload
	{
		public int result;
		public string key;
		public int status;
		public string description;
		public string quickkey;
		public string filename;
	}
}
