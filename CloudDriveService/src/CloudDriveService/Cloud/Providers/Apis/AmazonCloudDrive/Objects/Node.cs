/*
 * Holds one drive node as returned in JSON by the Nodes calls; its public fields are named like
 * the JSON properties, so Json.NET fills them directly.
 */
using System;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    internal sealed class Node
    {
        public string id;
        public string name;
        public ulong size;
        public string md5;
        public Kinds kind;
        public DateTime creationDate;
        public DateTime modifiedDate;
        public DateTime? contentDate;
        public string[] parents;
        public Statuses status;
        public bool restricted;
        public bool isRoot;
        public bool isShared;
    }
}
