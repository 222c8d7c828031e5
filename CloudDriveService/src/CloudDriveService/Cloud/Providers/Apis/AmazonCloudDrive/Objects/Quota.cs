/*
 * Maps quota JSON, where BigInteger accepts integers of any size without overflow and
 * lastCalculated is parsed as a DateTime.
 */
using System;
using Newtonsoft.Json;
using System.Numerics;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    [JsonObject(MemberSerialization.OptIn), Serializable]
    internal sealed class Quota
    {
        [JsonProperty]
        public BigInteger quota;
        [JsonProperty]
        public DateTime lastCalculated;
        [JsonProperty]
        public BigInteger available;

        public Quota() { }
    }
}
