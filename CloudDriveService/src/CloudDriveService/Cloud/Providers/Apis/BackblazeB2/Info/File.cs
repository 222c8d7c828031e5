namespace CloudDriveService.Cloud.Providers.Apis.BackblazeB2.Info
{
    using System;

    /// <summary>
    /// One file version; action is "upload", "hide", "start" (an unfinished large file) or
    /// "folder".
    /// </summary>
    [Serializable]
    internal sealed class File
    {
        public string fileId;
        public string fileName;
        public ulong contentLength;
        public string contentSha1;
        public string contentType;
        public string action;
        public ulong uploadTimestamp;
    }
}
