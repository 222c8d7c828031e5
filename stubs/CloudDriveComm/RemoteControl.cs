// Stand-in for the maker's CloudDriveComm library: the computers that offer remote control, as the
// service finds them (CloudDriveComm.Info.RemoteControl).
using System;
using System.Net;
using CoveUtil.OmniStore;
using Newtonsoft.Json;

namespace CloudDriveComm.Info.RemoteControl
{
    /// <summary>
    /// A computer on the network whose service accepts remote control.
    /// </summary>
    public sealed class DetectedEndpoint : StorableBase
    {
        public enum VersionMatches
        {
            SameVersion,
            NewerVersion,
            OlderVersion,
        }

        public sealed class Endpoint
        {
            [JsonConverter(typeof(IPAddressConverter))]
            public IPAddress Address { get; set; }
            public int Port { get; set; }

            public override string ToString()
            {
                return new IPEndPoint(Address, Port).ToString();
            }
        }

        public Endpoint Value { get; set; }
        public VersionMatches VersionMatch { get; set; }

        public override string ToString()
        {
            return Value.Address.ToString();
        }
    }

    /// <summary>
    /// This computer, as the service names it.
    /// </summary>
    public sealed class LocalEndpoint : StorableBase
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Writes an IP address as its text.
    /// </summary>
    internal sealed class IPAddressConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(IPAddress);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.Value == null ? null : IPAddress.Parse((string)reader.Value);
        }
    }
}
