// Stand-in for the provider web APIs (hosts): Amazon Cloud Drive's endpoint lookup, its metadata
// endpoint (nodes: create folder, get, rename, delete, list with filters and pages) and its content
// endpoint (upload, overwrite, download whole or a range).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace ProviderApis
{
    public sealed partial class ProviderApiServer
    {
        /// <summary>
        /// The id of the root folder, the parent of nodes created without one.
        /// </summary>
        public const string AmazonRootId = "root";

        private readonly List<AmazonNode> _amazonNodes = new List<AmazonNode>();

        private sealed class AmazonNode
        {
            public string Id;
            public string Name;
            public string Kind;
            public string ParentId;
            public byte[] Content;
            public DateTime Created;
            public DateTime Modified;
        }

        /// <summary>
        /// The content of the file node, or null when there is no such node.
        /// </summary>
        public byte[] GetAmazonContent(string nodeId)
        {
            lock (_lock)
            {
                var node = _amazonNodes.FirstOrDefault(n => n.Id == nodeId);
                return node == null ? null : node.Content;
            }
        }

        private void AmazonReset()
        {
            _amazonNodes.Add(new AmazonNode { Id = AmazonRootId, Kind = "FOLDER", Created = DateTime.UtcNow, Modified = DateTime.UtcNow });
        }

        // /drive/v1/account/endpoint, /drive/v1/nodes..., /cdproxy/nodes...
        private void Amazon(Call call)
        {
            string[] path = call.Segments;
            bool content = path[0] == "cdproxy";
            string[] rest = path.Skip(content ? 1 : 2).ToArray();
            if (!content && path.Length == 4 && path[2] == "account" && path[3] == "endpoint" && call.Method == "GET")
            {
                call.Reply(HttpStatusCode.OK, new { customerExists = true, metadataUrl = BaseAddress + "drive/v1/", contentUrl = BaseAddress + "cdproxy/" });
                return;
            }
            if (rest.Length == 0 || rest[0] != "nodes")
            {
                AmazonError(call, HttpStatusCode.NotFound, "No such endpoint");
                return;
            }
            AmazonNode node = rest.Length > 1 ? _amazonNodes.FirstOrDefault(n => n.Id == rest[1]) : null;
            if (rest.Length > 1 && node == null)
                AmazonError(call, HttpStatusCode.NotFound, "Node does not exist");
            else if (rest.Length == 1 && call.Method == "GET" && !content)
                AmazonList(call, _amazonNodes.Where(n => n.Id != AmazonRootId));
            else if (rest.Length == 1 && call.Method == "POST")
                AmazonCreate(call, content);
            else if (rest.Length == 2 && call.Method == "GET" && !content)
                call.Reply(HttpStatusCode.OK, AmazonJson(node));
            else if (rest.Length == 2 && call.Method == "PATCH" && !content)
            {
                string name = (string)call.Json["name"];
                if (AmazonConflict(call, node.ParentId, name, node))
                    return;
                node.Name = name;
                node.Modified = DateTime.UtcNow;
                call.Reply(HttpStatusCode.OK, AmazonJson(node));
            }
            else if (rest.Length == 2 && call.Method == "DELETE" && !content)
            {
                _amazonNodes.RemoveAll(n => AmazonIsWithin(n, node));
                call.Reply(HttpStatusCode.OK, AmazonJson(node, "PURGED"));
            }
            else if (rest.Length == 3 && rest[2] == "children" && call.Method == "GET" && !content)
                AmazonList(call, _amazonNodes.Where(n => n.ParentId == node.Id));
            else if (rest.Length == 3 && rest[2] == "content" && content && call.Method == "GET")
                call.ReplyContent(node.Content ?? new byte[0]);
            else if (rest.Length == 3 && rest[2] == "content" && content && call.Method == "PUT")
            {
                var file = call.Parts().FirstOrDefault(p => p.Item2 != null);
                if (file == null || node.Kind != "FILE")
                {
                    AmazonError(call, HttpStatusCode.BadRequest, "A file part is required, for a file node");
                    return;
                }
                node.Content = file.Item3;
                node.Modified = DateTime.UtcNow;
                call.Reply(HttpStatusCode.OK, AmazonJson(node));
            }
            else
                AmazonError(call, HttpStatusCode.MethodNotAllowed, "Method not allowed");
        }

        /// <summary>
        /// A folder from a JSON body, or (on the content endpoint) a file from a multipart body
        /// with a "metadata" part; parents [null] is the root.
        /// </summary>
        private void AmazonCreate(Call call, bool content)
        {
            var parts = content ? call.Parts() : null;
            var metadataPart = content ? parts.FirstOrDefault(p => p.Item1 == "metadata" && p.Item2 == null) : null;
            var filePart = content ? parts.FirstOrDefault(p => p.Item2 != null) : null;
            if (content && (metadataPart == null || filePart == null))
            {
                AmazonError(call, HttpStatusCode.BadRequest, "metadata and content parts are required");
                return;
            }
            var metadata = content ? Newtonsoft.Json.Linq.JObject.Parse(System.Text.Encoding.UTF8.GetString(metadataPart.Item3)) : call.Json;
            string kind = (string)metadata["kind"];
            string parentId = (string)metadata["parents"]?.FirstOrDefault() ?? AmazonRootId;
            var parent = _amazonNodes.FirstOrDefault(n => n.Id == parentId && n.Kind == "FOLDER");
            if (string.IsNullOrEmpty((string)metadata["name"]) || kind != (content ? "FILE" : "FOLDER") || parent == null)
            {
                AmazonError(call, HttpStatusCode.BadRequest, "A name, the right kind and an existing parent folder are required");
                return;
            }
            if (AmazonConflict(call, parentId, (string)metadata["name"], null))
                return;
            var node = new AmazonNode { Id = NextId("node-"), Name = (string)metadata["name"], Kind = kind, ParentId = parentId, Content = content ? filePart.Item3 : null, Created = DateTime.UtcNow, Modified = DateTime.UtcNow };
            _amazonNodes.Add(node);
            call.Reply(HttpStatusCode.Created, AmazonJson(node));
        }

        private bool AmazonConflict(Call call, string parentId, string name, AmazonNode self)
        {
            var existing = _amazonNodes.FirstOrDefault(n => n != self && n.ParentId == parentId && string.Equals(n.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                call.Reply(HttpStatusCode.Conflict, new { logref = NextId("log-"), message = "Node with the name " + name + " already exists under the parent", code = "NAME_ALREADY_EXISTS", info = new { nodeId = existing.Id } });
            return existing != null;
        }

        private bool AmazonIsWithin(AmazonNode node, AmazonNode folder)
        {
            for (var at = node; at != null; at = _amazonNodes.FirstOrDefault(n => n.Id == at.ParentId))
                if (at == folder)
                    return true;
            return false;
        }

        /// <summary>
        /// filters: "field:value" terms joined by " AND " (kind, name, status); a page of limit
        /// nodes (at most ListPageSize) from the startToken position.
        /// </summary>
        private void AmazonList(Call call, IEnumerable<AmazonNode> nodes)
        {
            foreach (string term in (call.Query.Get("filters") ?? "").Split(new[] { " AND " }, StringSplitOptions.RemoveEmptyEntries))
            {
                string field = term.Split(':')[0].Trim(), value = term.Substring(term.IndexOf(':') + 1).Trim();
                nodes = nodes.Where(n => string.Equals(field == "kind" ? n.Kind : field == "name" ? n.Name : field == "status" ? "AVAILABLE" : null, value, StringComparison.OrdinalIgnoreCase));
            }
            var matching = nodes.ToList();
            int start = int.Parse(call.Query.Get("startToken") ?? "0");
            int limit = Math.Min(int.Parse(call.Query.Get("limit") ?? "200"), ListPageSize);
            var page = matching.Skip(start).Take(limit).ToList();
            call.Reply(HttpStatusCode.OK, new
            {
                count = matching.Count,
                nextToken = start + page.Count < matching.Count ? (start + page.Count).ToString() : null,
                data = page.Select(n => AmazonJson(n)).ToList(),
            });
        }

        private static object AmazonJson(AmazonNode node, string status = "AVAILABLE")
        {
            string md5 = null;
            if (node.Content != null)
                using (var hash = MD5.Create())
                    md5 = string.Concat(hash.ComputeHash(node.Content).Select(b => b.ToString("x2")));
            return new
            {
                id = node.Id,
                name = node.Name,
                kind = node.Kind,
                size = node.Content == null ? 0 : node.Content.Length,
                md5 = md5,
                creationDate = node.Created,
                modifiedDate = node.Modified,
                contentDate = node.Content == null ? (DateTime?)null : node.Modified,
                parents = node.ParentId == null ? new string[0] : new[] { node.ParentId },
                status = status,
                restricted = false,
                isRoot = node.Id == AmazonRootId,
                isShared = false,
            };
        }

        private void AmazonError(Call call, HttpStatusCode status, string message)
        {
            call.Reply(status, new { logref = NextId("log-"), message = message, code = status.ToString() });
        }
    }
}
