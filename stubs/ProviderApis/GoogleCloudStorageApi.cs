// Stand-in for the provider web APIs (hosts): Google Cloud Storage's JSON API (objects in
// buckets: insert, get, metadata, delete, list with prefix, delimiter, fields and pages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace ProviderApis
{
    public sealed partial class ProviderApiServer
    {
        private readonly Dictionary<string, SortedDictionary<string, GcsObject>> _buckets = new Dictionary<string, SortedDictionary<string, GcsObject>>();

        private sealed class GcsObject
        {
            public byte[] Data;
            public string ContentType;
            public string ContentEncoding;
            public DateTime Updated;
        }

        public void CreateBucket(string bucket)
        {
            lock (_lock)
                _buckets[bucket] = new SortedDictionary<string, GcsObject>(StringComparer.Ordinal);
        }

        /// <summary>
        /// The object's content, or null when the bucket has no such object.
        /// </summary>
        public byte[] GetObject(string bucket, string name)
        {
            lock (_lock)
            {
                GcsObject found;
                return _buckets.ContainsKey(bucket) && _buckets[bucket].TryGetValue(name, out found) ? found.Data : null;
            }
        }

        // /storage/v1/b/{bucket}/o[/{object}] and /upload/storage/v1/b/{bucket}/o
        private void GoogleCloudStorage(Call call)
        {
            bool upload = call.Segments[0] == "upload";
            string[] path = call.Segments.Skip(upload ? 4 : 3).ToArray();
            SortedDictionary<string, GcsObject> bucket;
            if (path.Length < 2 || path[1] != "o" || !_buckets.TryGetValue(path[0], out bucket))
            {
                call.Reply(HttpStatusCode.NotFound, new { error = new { code = 404, message = "Not Found" } });
                return;
            }
            if (upload && call.Method == "POST" && path.Length == 2)
            {
                if (call.Query.Get("uploadType") != "media" || string.IsNullOrEmpty(call.Query.Get("name")))
                {
                    call.Reply(HttpStatusCode.BadRequest, new { error = new { code = 400, message = "Upload type media with a name is required" } });
                    return;
                }
                var stored = new GcsObject { Data = call.Body, ContentType = call.Header("Content-Type") ?? "application/octet-stream", ContentEncoding = call.Query.Get("contentEncoding"), Updated = DateTime.UtcNow };
                bucket[call.Query["name"]] = stored;
                call.Reply(HttpStatusCode.OK, GcsMetadata(path[0], call.Query["name"], stored));
            }
            else if (!upload && call.Method == "GET" && path.Length == 2)
                call.Reply(HttpStatusCode.OK, GcsList(bucket, call.Query));
            else if (!upload && path.Length == 3)
            {
                GcsObject found;
                if (!bucket.TryGetValue(path[2], out found))
                    call.Reply(HttpStatusCode.NotFound, new { error = new { code = 404, message = "No such object: " + path[0] + "/" + path[2] } });
                else if (call.Method == "DELETE")
                {
                    bucket.Remove(path[2]);
                    call.Reply(HttpStatusCode.NoContent, new { });
                }
                else if (call.Query.Get("alt") == "media")
                    call.ReplyContent(found.Data);
                else
                    call.Reply(HttpStatusCode.OK, GcsMetadata(path[0], path[2], found));
            }
            else
                call.Reply(HttpStatusCode.MethodNotAllowed, new { error = new { code = 405, message = "Method not allowed" } });
        }

        private static object GcsMetadata(string bucket, string name, GcsObject found)
        {
            using (var md5 = MD5.Create())
                return new
                {
                    kind = "storage#object",
                    name = name,
                    bucket = bucket,
                    size = found.Data.Length.ToString(),
                    contentType = found.ContentType,
                    contentEncoding = found.ContentEncoding,
                    md5Hash = Convert.ToBase64String(md5.ComputeHash(found.Data)),
                    updated = found.Updated.ToString("o"),
                };
        }

        /// <summary>
        /// Names under the prefix, in order; with a delimiter, names that go on past it after the
        /// prefix are folded into one prefix entry each. A page ends after maxResults entries (at
        /// most ListPageSize) and its token is the last entry.
        /// </summary>
        private object GcsList(SortedDictionary<string, GcsObject> bucket, Dictionary<string, string> query)
        {
            string prefix = query.Get("prefix") ?? "";
            string delimiter = query.Get("delimiter");
            string after = query.Get("pageToken");
            int max = Math.Min(int.Parse(query.Get("maxResults") ?? "1000"), ListPageSize);
            // Each entry: true for a folded prefix, false for an object.
            var entries = new SortedDictionary<string, bool>(StringComparer.Ordinal);
            foreach (string name in bucket.Keys.Where(n => n.StartsWith(prefix, StringComparison.Ordinal)))
            {
                int cut = string.IsNullOrEmpty(delimiter) ? -1 : name.IndexOf(delimiter, prefix.Length, StringComparison.Ordinal);
                entries[cut < 0 ? name : name.Substring(0, cut + delimiter.Length)] = cut >= 0;
            }
            var all = entries.Where(e => after == null || string.CompareOrdinal(e.Key, after) > 0).ToList();
            var page = all.Take(max).ToList();
            var reply = new JObject();
            var items = page.Where(e => !e.Value).Select(e => new JObject { { "kind", "storage#object" }, { "name", e.Key } }).ToList();
            var prefixes = page.Where(e => e.Value).Select(e => e.Key).ToList();
            if (items.Count > 0)
                reply["items"] = new JArray(items);
            if (prefixes.Count > 0)
                reply["prefixes"] = new JArray(prefixes);
            if (all.Count > page.Count)
                reply["nextPageToken"] = page.Last().Key;
            string fields = query.Get("fields");
            if (fields != null)
            {
                var wanted = fields.Split(',').Select(f => f.Split('(')[0].Trim()).ToList();
                foreach (var property in reply.Properties().ToList())
                    if (!wanted.Contains(property.Name))
                        property.Remove();
            }
            return reply;
        }
    }
}
