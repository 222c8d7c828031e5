/*
 * Maps a JSON object holding two URL strings and a customer flag; OptIn means only the
 * [JsonProperty] fields are read or written.
 */
using System;
using Newtonsoft.Json;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class Endpoints
    {
        [JsonProperty]
        public bool customerExists;
        [JsonProperty]
        public String metadataUrl;
        [JsonProperty]
        public String contentUrl;

        public Endpoints() { }
    }
}
