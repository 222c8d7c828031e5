namespace CloudDriveService.Cloud.Providers.Apis.OpenDrive.Info
{
    using Newtonsoft.Json;

    internal sealed class File
    {
        [JsonProperty("FileId")]
        public string Id;
        public string Name;
        public long Size;
    }
}
