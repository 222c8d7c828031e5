/*
 * Maps usage JSON into one lastCalculated time and four category groups, each a Sizes that pairs a
 * total and a billable SizeCount of bytes and count.
 */
using System;
using Newtonsoft.Json;
using System.Numerics;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    /// <summary>
    /// BigInteger lets bytes and count hold any JSON integer, so a value above UInt64.MaxValue
    /// still deserializes without overflow.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class SizeCount
    {
        [JsonProperty]
        public BigInteger bytes;
        [JsonProperty]
        public BigInteger count;

        public SizeCount() { }
    }

    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class Sizes
    {
        [JsonProperty]
        public SizeCount total;
        [JsonProperty]
        public SizeCount billable;

        public Sizes() { }
    }

    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class Usage
    {
        [JsonProperty]
        public DateTime lastCalculated;
        [JsonProperty]
        public Sizes other;
        [JsonProperty]
        public Sizes doc;
        [JsonProperty]
        public Sizes photo;
        [JsonProperty]
        public Sizes video;

        public Usage() { }
    }
}
