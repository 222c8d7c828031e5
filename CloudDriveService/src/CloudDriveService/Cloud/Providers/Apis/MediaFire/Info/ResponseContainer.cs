namespace CloudDriveService.Cloud.Providers.Apis.MediaFire.Info
{
	/// <summary>
	/// Every JSON reply wraps the call's result in "response".
	/// </summary>
	internal sealed class ResponseContainer<T>
	{
		public T response;
	}
}
