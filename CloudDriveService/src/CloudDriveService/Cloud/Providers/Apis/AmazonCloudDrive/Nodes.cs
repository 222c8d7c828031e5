/*
 * Maps node operations of the drive API onto authenticated requests from
 * AmazonCloudDriveOAuthBase: creating folders, deleting, reading, renaming, listing, uploading and
 * downloading. Metadata calls go to the metadata endpoint and file transfers go to the content
 * endpoint, selected by PathTypes. Each method builds its request inside a RequestBlock delegate
 * and parses the JSON reply into Node objects. Because that delegate can run again on a retry,
 * uploads rewind seekable streams first. List pages through ListPage lazily, passing the server's
 * nextToken from one page request to the next.
 */
using CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive;
using CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects;
using CoveNative.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive
{
    internal sealed class Nodes : AmazonCloudDriveOAuthBase
    {
        public Nodes(Token token) : base(token)
        {
        }

        /// <summary>
        /// Posts a FOLDER node with parentNodeId as its only parent and returns the created node
        /// parsed from the response.
        /// </summary>
        public Node CreateFolder(string name, string parentNodeId = null)
        {
            var res = RequestBlock("/nodes", PathTypes.RelativeMetadata, request =>
            {
                PreparePostJson(request, new
                {
                    name = name,
                    kind = "FOLDER",
                    parents = new string[] { parentNodeId }
                }, "POST");
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
            return res;
        }

        /// <summary>
        /// Sends DELETE to the node's metadata URL and returns the response body parsed as a Node.
        /// </summary>
        public Node Delete(string nodeId)
        {
            return RequestBlock<Node>("/nodes/" + nodeId, PathTypes.RelativeMetadata, request =>
            {
                request.Method = "DELETE";

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
        }

        public Node Get(string nodeId)
        {
            return RequestBlock<Node>("/nodes/" + nodeId, PathTypes.RelativeMetadata, request =>
            {
                request.Method = "GET";

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
        }

        /// <summary>
        /// Sends only the name field by PATCH and returns the node parsed from the response.
        /// </summary>
        public Node Rename(string nodeId, string newName)
        {
            return RequestBlock("/nodes/" + nodeId, PathTypes.RelativeMetadata, request =>
            {
                PreparePostJson(request, new
                {
                    name = newName
                }, "PATCH");

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
        }

        /// <summary>
        /// Lazy: no request is made until enumeration begins, and each later page is requested only
        /// after the previous one has been consumed. Stops when the token is null or empty or a
        /// page is empty. For example, a last page without a nextToken ends the loop after its
        /// nodes are yielded.
        /// </summary>
        public IEnumerable<Node> List(string parentNodeId = null, string filters = null)
        {
            var nextToken = default(string);
            IEnumerable<Node> page;
            do
            {
                page = ListPage(parentNodeId, filters, ref nextToken);
                foreach (var node in page)
                    yield return node;

            } while (!string.IsNullOrEmpty(nextToken) && page.Any());
        }

        private IEnumerable<Node> ListPage(string parentNodeId, string filters, ref string nextToken)
        {
            // Number of nodes requested per page.
            var limit = 200;
            // Arguments are name and value pairs given in turn.
            var urlParameters = FormatUrlParameters(
                "startToken", nextToken,
                "filters", filters,
                "limit", limit.ToString());
            // A ref parameter cannot be captured by a lambda, so the token is copied into a local
            // here and written back after the request.
            var nextTokenRef = nextToken;
            // Lists from the root when parentNodeId is null, and otherwise lists the children of
            // that node.
            var result = RequestBlock(parentNodeId == null ? "/nodes?" + urlParameters : string.Format("/nodes/{0}/children?{1}", parentNodeId, urlParameters), PathTypes.RelativeMetadata, request =>
            {
                request.Method = "GET";
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                {
                    var resultObject = JsonConvert.DeserializeObject<NodeList>(sr.ReadToEnd());
                    // A missing or empty data list clears the token, which ends List's loop even
                    // if the server sent a token.
                    if (resultObject != null && resultObject.data != null && resultObject.data.Any())
                    {
                        nextTokenRef = resultObject.nextToken;
                        return resultObject.data;
                    }
                    else
                    {
                        nextTokenRef = null;
                        return Enumerable.Empty<Node>();
                    }
                }
            });
            nextToken = nextTokenRef;
            return result;
        }

        /// <summary>
        /// Creates a FILE node, sending its metadata JSON as the "metadata" field together with the
        /// file body. When suppressDuplicateChecking is true the URL carries
        /// suppress=deduplication; when it is false the suppress value is empty.
        /// </summary>
        public Node UploadContent(string name, Stream content, string parentNodeId = null, bool suppressDuplicateChecking = true, long? length = null)
        {
            return RequestBlock("/nodes?suppress=" + (suppressDuplicateChecking ? "deduplication" : ""), PathTypes.RelativeContent, request =>
            {
                // Streams the body instead of buffering it in memory, so a large file is never
                // held whole.
                request.AllowWriteStreamBuffering = false;
                if (content.CanSeek) content.Seek(0, SeekOrigin.Begin); //Reset to the start of the stream - the consumer can't risk us uploading half a file.
                PostFile(request, new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("metadata", JsonConvert.SerializeObject(new
                    {
                        name = name,
                        kind = "FILE",
                        parents = new string[] { parentNodeId }
                    })),
                }, name, content, length, "POST");

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
        }

        public Node OverwriteContent(string nodeId, string name, Stream content, long? length = null)
        {
            return RequestBlock("/nodes/" + nodeId + "/content", PathTypes.RelativeContent, request =>
            {
                request.AllowWriteStreamBuffering = false;
                if (content.CanSeek) content.Seek(0, SeekOrigin.Begin); //Reset to the start of the stream - the consumer can't risk us uploading half a file.
                // PUT with no extra fields sends new content for the existing node.
                PostFile(request, new KeyValuePair<string, string>[] { }, name, content, length, "PUT");

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var sr = new StreamReader(stream))
                    return JsonConvert.DeserializeObject<Node>(sr.ReadToEnd());
            });
        }

        /// <summary>
        /// Copies the whole file into buffer. Read buffering is turned off, so data goes straight
        /// from the response stream into CopyTo.
        /// </summary>
        public void GetContent(string nodeId, Stream buffer)
        {
            RequestBlock("/nodes/" + nodeId + "/content?download=true", PathTypes.RelativeContent, request =>
            {
                request.Method = "GET";
                request.AllowReadStreamBuffering = false;

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    stream.CopyTo(buffer, 102400, 1048576, TimeSpan.FromSeconds(0.5), null);
                    if (stream != null)
                        stream.Flush();
                }
            });
        }

        public void GetContent(string nodeId, long bytesFirst, long bytesLast, Stream buffer)
        {
            RequestBlock("/nodes/" + nodeId + "/content?download=true", PathTypes.RelativeContent, request =>
            {
                request.Method = "GET";
                request.AllowReadStreamBuffering = false;
                // The range is inclusive: bytesFirst 0 and bytesLast 99 request the first 100
                // bytes.
                request.AddRange(bytesFirst, bytesLast);
                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    stream.CopyTo(buffer, 102400, 1048576, TimeSpan.FromSeconds(0.5), null);
                    if (stream != null)
                        stream.Flush(); 
                }
            });
        }
    }
}
