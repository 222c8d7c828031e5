/*
 * Wraps the Google Cloud Storage JSON API object endpoints for one OAuth token. It covers metadata
 * lookup, whole or ranged download into a caller's stream, simple upload, delete and paged
 * listing. Each public method builds a request URL and hands a callback to RequestBlock from the
 * base class. That call supplies the request and returns whatever the callback returns. The three
 * listing methods are lazy iterators that all go through ListPage, which fetches one page of up to
 * 1000 entries. ListPage passes the continuation token back through a ref parameter, and the loop
 * repeats until that token comes back null.
 */
using CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage.Info;
using CoveNative.Extensions;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Web;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage
{
    class Objects : GoogleOAuthBase
    {
        public Objects(Token token) : base(token)
        { }

        /// <summary>
        /// Returns the object's metadata reduced to what StoredObject holds, which is just the
        /// name; any other fields in the JSON reply are dropped.
        /// </summary>
        public StoredObject GetMetadata(string bucket, string objectName)
        {
            // Uri.EscapeDataString turns a slash in the object name into %2F, so a name like
            // "docs/a.txt" stays a single path segment.
            string url = string.Format("https://www.googleapis.com/storage/v1/b/{0}/o/{1}", HttpUtility.UrlEncode(bucket), Uri.EscapeDataString(objectName));
            return RequestBlock(url, request =>
            {
                request.Method = "GET";

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    return JsonConvert.DeserializeObject<StoredObject>(reader.ReadToEnd());
                }
            });
        }

        /// <summary>
        /// Downloads the whole object body (alt=media) into buffer; buffer is not disposed here, so
        /// the caller keeps ownership of it.
        /// </summary>
        public void Get(string bucket, string objectName, Stream buffer)
        {
            string url = string.Format("https://www.googleapis.com/storage/v1/b/{0}/o/{1}?alt=media", HttpUtility.UrlEncode(bucket), Uri.EscapeDataString(objectName));
            RequestBlock(url, request =>
            {
                request.Method = "GET";
                // Turning off read buffering lets the body be copied through as it arrives instead
                // of being held in memory first.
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

        /// <summary>
        /// Downloads only bytes FirstByte through LastByte, both inclusive; for example, 0 and 1023
        /// ask for the first 1024 bytes.
        /// </summary>
        public void Get(string bucket, string objectName, Stream buffer, ulong FirstByte, ulong LastByte)
        {
            string url = string.Format("https://www.googleapis.com/storage/v1/b/{0}/o/{1}?alt=media", HttpUtility.UrlEncode(bucket), Uri.EscapeDataString(objectName));
            RequestBlock(url, request =>
            {
                request.Method = "GET";
                request.AllowReadStreamBuffering = false;
                // AddRange sets the Range header, so the server replies with just that slice of
                // the object.
                request.AddRange((long)FirstByte, (long)LastByte);

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    stream.CopyTo(buffer, 102400, 1048576, TimeSpan.FromSeconds(0.5), null);
                    if (stream != null)
                        stream.Flush();
                }
            });
        }

        /// <summary>
        /// Uploads data as the whole object in one simple media request; data must be seekable and
        /// report a Length, because it is rewound and its length is sent up front.
        /// </summary>
        public void Insert(string bucket, string objectName, Stream data, string contentEncoding = "application-octet-stream")
        {
            string url = string.Format("https://www.googleapis.com/upload/storage/v1/b/{0}/o?uploadType=media&name={1}&contentEncoding={2}", HttpUtility.UrlEncode(bucket), HttpUtility.UrlEncode(objectName), HttpUtility.UrlEncode(contentEncoding));

            RequestBlock(url, request =>
            {
                request.Method = "POST";
                // With write buffering off the body is streamed directly, which is why
                // ContentLength has to be set before the request stream is opened.
                request.AllowWriteStreamBuffering = false;
                request.ContentLength = data.Length;

                using (var stream = request.GetRequestStream())
                {
                    // Rewinding first sends the full stream even if the caller has already read or
                    // written part of it.
                    data.Seek(0, SeekOrigin.Begin);
                    data.CopyTo(stream, 102400, 1048576, TimeSpan.FromSeconds(0.5), null);
                    stream.Flush();
                }

                // Getting the response completes the upload and turns an error status into an
                // exception; the empty reply is disposed at once.
                using (var response = request.GetResponse())
                { }
            });
        }

        public void Delete(string bucket, string objectName)
        {
            string url = string.Format("https://www.googleapis.com/storage/v1/b/{0}/o/{1}", HttpUtility.UrlEncode(bucket), Uri.EscapeDataString(objectName));
            RequestBlock(url, request =>
            {
                request.Method = "DELETE";

                // Nothing is read from the reply; the call only sends the request and surfaces any
                // error status.
                using (var response = request.GetResponse())
                { }
            });
        }

        /// <summary>
        /// Yields every object name under prefix, or in the whole bucket when prefix is null, with
        /// no delimiter so nested names are included; pages are requested only as the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<string> List(string bucket, string prefix = null)
        {
            string pageToken = null;
            while (true)
            {
                var listResponse = this.ListPage(bucket, prefix, null, null, ref pageToken);
                if (listResponse.items != null)
                {
                    foreach (var item in listResponse.items)
                        yield return item.name;
                }

                // ListPage sets pageToken to null when the reply had no nextPageToken, meaning
                // this was the last page.
                if (pageToken == null)
                    yield break;
            }
        }

        /// <summary>
        /// Yields object names directly inside parentFolder and not in deeper folders, because the
        /// "/" delimiter keeps nested names out of items.
        /// </summary>
        public IEnumerable<string> ListFiles(string bucket, string parentFolder = null)
        {
            // Normalises the folder to the prefix form that object names use: "/docs" and "docs"
            // both become "docs/", so "docs2/x" is not matched.
            if (parentFolder != null && parentFolder.StartsWith("/"))
                parentFolder = parentFolder.Substring(1);
            if (parentFolder != null && !parentFolder.EndsWith("/"))
                parentFolder = parentFolder + "/";

            string pageToken = null;
            while (true)
            {
                var listResponse = this.ListPage(bucket, parentFolder, "/", "items", ref pageToken);

                if (listResponse.items != null)
                {
                    foreach (var item in listResponse.items)
                        yield return item.name;
                }

                if (pageToken == null)
                    yield break;
            }
        }

        /// <summary>
        /// Yields the subfolder prefixes one level below parentFolder; with prefix "docs/", an
        /// object "docs/a/b.txt" contributes "docs/a/", a full path ending in a slash.
        /// </summary>
        public IEnumerable<string> ListFolders(string bucket, string parentFolder = null)
        {
            if (parentFolder != null && parentFolder.StartsWith("/"))
                parentFolder = parentFolder.Substring(1);
            if (parentFolder != null && !parentFolder.EndsWith("/"))
                parentFolder = parentFolder + "/";

            string pageToken = null;
            while (true)
            {
                // Asking only for prefixes keeps item data out of each page reply.
                var listResponse = ListPage(bucket, parentFolder, "/", "prefixes", ref pageToken);

                if (listResponse.prefixes != null)
                {
                    foreach (var p in listResponse.prefixes)
                        yield return p;
                }

                if (pageToken == null)
                    yield break;
            }
        }

        /// <summary>
        /// Fetches one page of the listing; pageToken goes in as the page to resume from (null for
        /// the first) and comes out as the token for the next page, or null when none is left.
        /// </summary>
        private ObjectListResponse ListPage(string bucket, string prefix, string delimiter, string fields, ref string pageToken)
        {
            string url = string.Format("https://www.googleapis.com/storage/v1/b/{0}/o?maxResults=1000", bucket);

            if (prefix != null)
                url += "&prefix=" + HttpUtility.UrlEncode(prefix);

            if (delimiter != null)
                url += "&delimiter=" + HttpUtility.UrlEncode(delimiter);

            if (fields != null)
            {
                url += "&fields=" + HttpUtility.UrlEncode(fields);
                // A field mask without nextPageToken would strip it from the reply and end paging
                // after the first page, so it is appended; "items" becomes items,nextPageToken.
                if (!fields.Contains("nextPageToken"))
                    url += HttpUtility.UrlEncode(",nextPageToken");
            }

            if (pageToken != null)
                url += "&pageToken=" + HttpUtility.UrlEncode(pageToken);

            // A ref parameter cannot be used inside a lambda, so the token is carried out through
            // this local and copied back after the request.
            string newPageToken = pageToken;

            var result = RequestBlock(url, request =>
            {
                request.Method = "GET";
                // Listing requests get a 60 second timeout.
                request.Timeout = 60 * 1000;

                using (var response = request.GetResponse())
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream))
                {
                    var info = JsonConvert.DeserializeObject<ObjectListResponse>(reader.ReadToEnd());
                    newPageToken = info.nextPageToken;
                    return info;
                }
            });

            pageToken = newPageToken;
            return result;
        }
    }
}
