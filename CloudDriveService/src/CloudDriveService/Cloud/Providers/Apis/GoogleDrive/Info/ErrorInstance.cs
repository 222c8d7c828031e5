namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    /// <summary>
    /// One entry of an error reply's "errors" list.
    /// </summary>
    internal sealed class ErrorInstance
    {
        public string domain;
        public string reason;
        public string message;
    }
}
