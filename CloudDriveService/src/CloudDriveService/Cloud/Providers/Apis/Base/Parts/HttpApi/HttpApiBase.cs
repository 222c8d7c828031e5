namespace CloudDriveService.Cloud.Providers.Apis.Base.Parts.HttpApi
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Security;
    using System.Text;
    using Newtonsoft.Json;

    /// <summary>
    /// Base of the providers' web-API clients: creates each request, runs the caller's block on it
    /// and turns a failure reply into an exception: 401 into a SecurityException (the token
    /// bases renew the token on it), 404 into null where the call asks for that, anything else
    /// into an HttpProtocolException.
    /// </summary>
    internal abstract class HttpApiBase
    {
        public enum NotFoundBehavior
        {
            ThrowException,
            ReturnNull,
        }

        /// <summary>
        /// When set, every request goes to this address (its scheme, host and port) instead of the
        /// host its URL names; the path and query stay. Tests point it at a loopback server.
        /// </summary>
        public static Uri HostOverride { get; set; }

        internal static HttpWebRequest CreateRequest(string url)
        {
            if (HostOverride != null)
            {
                int pathStart = url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3);
                url = HostOverride.GetLeftPart(UriPartial.Authority) + (pathStart < 0 ? "/" : url.Substring(pathStart));
            }
            return (HttpWebRequest)WebRequest.Create(url);
        }

        protected HttpWebRequest GetRequest(string url)
        {
            return CreateRequest(url);
        }

        protected virtual TResponse RequestBlock<TResponse>(string fullUrl, Func<HttpWebRequest, TResponse> func, NotFoundBehavior notFoundBehavior = NotFoundBehavior.ThrowException)
        {
            try
            {
                return func(this.GetRequest(fullUrl));
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;
                if (response == null)
                    throw new HttpProtocolException(0, ex);
                // Closed so the connection is freed; its status and headers stay readable.
                response.Close();
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                    throw new SecurityException("The server refused the access token.", ex);
                if (response.StatusCode == HttpStatusCode.NotFound && notFoundBehavior == NotFoundBehavior.ReturnNull)
                    return default(TResponse);
                throw new HttpProtocolException(response.StatusCode, ex);
            }
        }

        protected void RequestBlock(string fullUrl, Action<HttpWebRequest> action, NotFoundBehavior notFoundBehavior = NotFoundBehavior.ThrowException)
        {
            this.RequestBlock(fullUrl, request =>
            {
                action(request);
                return true;
            }, notFoundBehavior);
        }

        protected void PostJson(HttpWebRequest request, object body, string method)
        {
            request.Method = method;
            request.ContentType = "application/json";
            byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            request.ContentLength = bytes.Length;
            using (var stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Sends a multipart/form-data body: the fields, then the file. Its length is set up front
        /// so that it can stream without buffering; a null length is what remains of the content.
        /// </summary>
        protected void PostFile(HttpWebRequest request, KeyValuePair<string, string>[] fields, string fileName, Stream content, long? length, string method = "POST")
        {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            var head = new StringBuilder();
            foreach (var field in fields ?? new KeyValuePair<string, string>[0])
                head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
            head.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"content\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
            byte[] tailBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            long remaining = length ?? content.Length - content.Position;

            request.Method = method;
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.ContentLength = headBytes.Length + remaining + tailBytes.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(headBytes, 0, headBytes.Length);
                var buffer = new byte[81920];
                int read;
                while (remaining > 0 && (read = content.Read(buffer, 0, (int)Math.Min(buffer.Length, remaining))) > 0)
                {
                    stream.Write(buffer, 0, read);
                    remaining -= read;
                }
                stream.Write(tailBytes, 0, tailBytes.Length);
            }
        }
    }
}
