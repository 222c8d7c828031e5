/*
 * Maps one JSON list of nodes, a numeric count and a string token; on deserialization Newtonsoft
 * fills data with a concrete list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class NodeList
    {
        [JsonProperty]
        public UInt64 count;
        [JsonProperty]
        public String nextToken;
        [JsonProperty]
        public IEnumerable<Node> data;

        public NodeList() { }
    }
}
