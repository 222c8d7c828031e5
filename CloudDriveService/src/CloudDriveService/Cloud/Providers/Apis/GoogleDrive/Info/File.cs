using System;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class File
    {
        public string id;
        public string name;
        public string mimeType;
        public string[] parents;
        public ulong size;
        public DateTime modifiedTime;
        public string md5Checksum;
    }
}
