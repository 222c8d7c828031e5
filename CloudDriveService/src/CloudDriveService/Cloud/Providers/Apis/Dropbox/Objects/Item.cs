/*
 * Holds one metadata entry deserialized by Newtonsoft.Json; fields bind to JSON keys of the same
 * name.
 */
namespace CloudDriveService.Cloud.Providers.Apis.Dropbox.Objects
{
    using Newtonsoft.Json;
    using System;

    internal sealed class Item
    {
        /// <summary>
        /// ".tag" is no legal C# identifier, so this attribute maps that key.
        /// </summary>
        [JsonProperty(PropertyName = ".tag")]
        public string tag;

        public string name;

        public string id;

        public DateTime client_modified;

        public DateTime server_modified;

        public string rev;

        public ulong size;
    }
}
