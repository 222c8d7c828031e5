/*
 * Maps a JSON error body into a reference, a message, a code, a nested status object and a nested
 * node id, each left null when its key is absent.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    /// <summary>
    /// OptOut serializes every public member even without [JsonProperty], and statusCode is read
    /// from the key status as an HttpStatusCode.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut), Serializable]
    internal sealed class ErrorMessage
    {
        [JsonProperty("status")]
        public HttpStatusCode statusCode;

        public ErrorMessage() { }
    };

    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class Error
    {
        [JsonProperty]
        public String logref;
        [JsonProperty]
        public String message;
        [JsonProperty]
        public ErrorMessage errorMessage;
        [JsonProperty]
        public String code;
        [JsonProperty]
        public ErrorInfo info;

        public Error() { }
    };

    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class ErrorInfo
    {
        [JsonProperty]
        public String nodeId;

        public ErrorInfo() { }
    }
}
