// Stand-in for the provider web APIs (hosts) that the service library's clients call: one loopback
// HTTP server that keeps buckets, folders and files in memory, with the OAuth 2 token address the
// clients renew their tokens at. This file: listening, tokens, injected failures and the request
// and reply helpers; each provider's endpoints are in the file named after it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ProviderApis
{
    public sealed partial class ProviderApiServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Queue<KeyValuePair<HttpStatusCode, int>> _faults = new Queue<KeyValuePair<HttpStatusCode, int>>();
        private readonly HashSet<string> _accessTokens = new HashSet<string>();
        private readonly HashSet<string> _refreshTokens = new HashSet<string>();
        private readonly List<string> _requests = new List<string>();
        private int _lastId;

        /// <summary>
        /// Listens on a free port of 127.0.0.1.
        /// </summary>
        public ProviderApiServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
            _listener.Prefixes.Add(BaseAddress.ToString());
            _listener.Start();
            AmazonReset();
            new Thread(Listen) { IsBackground = true, Name = "ProviderApiServer" }.Start();
        }

        public Uri BaseAddress { get; private set; }

        /// <summary>
        /// The most entries a list page holds, whatever the client asks for.
        /// </summary>
        public int ListPageSize { get; set; } = 1000;

        /// <summary>
        /// How long every request waits before it is answered.
        /// </summary>
        public TimeSpan Delay { get; set; }

        /// <summary>
        /// "METHOD /path?query" of each request so far, in order.
        /// </summary>
        public IList<string> Requests
        {
            get { lock (_lock) return _requests.ToList(); }
        }

        /// <summary>
        /// The next API requests (not token requests) are answered with this status, the given
        /// number of times; with retryAfterSeconds, a Retry-After header says when to come back.
        /// </summary>
        public void Fail(HttpStatusCode status, int times = 1, int retryAfterSeconds = 0)
        {
            lock (_lock)
                for (int i = 0; i < times; i++)
                    _faults.Enqueue(new KeyValuePair<HttpStatusCode, int>(status, retryAfterSeconds));
        }

        /// <summary>
        /// The access tokens given out so far stop being accepted (401); refresh tokens stay good.
        /// </summary>
        public void RevokeAccessTokens()
        {
            lock (_lock)
                _accessTokens.Clear();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private string NextId(string prefix)
        {
            return prefix + Interlocked.Increment(ref _lastId);
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var call = new Call(context);
            try
            {
                lock (_lock)
                    _requests.Add(call.Method + " " + context.Request.RawUrl);
                if (Delay > TimeSpan.Zero)
                    Thread.Sleep(Delay);
                if (call.Path.EndsWith("/token"))
                {
                    lock (_lock)
                        IssueToken(call);
                    return;
                }
                KeyValuePair<HttpStatusCode, int>? fault = null;
                lock (_lock)
                    if (_faults.Count > 0)
                        fault = _faults.Dequeue();
                if (fault != null)
                {
                    if (fault.Value.Value > 0)
                        context.Response.AddHeader("Retry-After", fault.Value.Value.ToString());
                    call.Reply(fault.Value.Key, new { error = "Injected failure" });
                    return;
                }
                if (call.Path.StartsWith("/api/1.5/"))
                {
                    lock (_lock)
                        MediaFire(call);
                    return;
                }
                string auth = context.Request.Headers["Authorization"];
                lock (_lock)
                {
                    if (auth == null || !auth.StartsWith("Bearer ") || !_accessTokens.Contains(auth.Substring(7)))
                        call.Reply(HttpStatusCode.Unauthorized, new { error = "invalid_token" });
                    else if (call.Path.StartsWith("/drive/v1/") || call.Path.StartsWith("/cdproxy/"))
                        Amazon(call);
                    else if (call.Path.StartsWith("/storage/v1/b/") || call.Path.StartsWith("/upload/storage/v1/b/"))
                        GoogleCloudStorage(call);
                    else if (call.Path.StartsWith("/api/v1/file"))
                        OpenDrive(call);
                    else
                        call.Reply(HttpStatusCode.NotFound, new { error = "No such endpoint" });
                }
            }
            catch (Exception ex)
            {
                try
                {
                    call.Reply(HttpStatusCode.InternalServerError, new { error = ex.Message });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// OAuth 2: an authorization code or a known refresh token gets a new access token.
        /// </summary>
        private void IssueToken(Call call)
        {
            var form = call.Form;
            string grant = form.Get("grant_type");
            bool valid = grant == "authorization_code" ? !string.IsNullOrEmpty(form.Get("code"))
                : grant == "refresh_token" && _refreshTokens.Contains(form.Get("refresh_token") ?? "");
            if (!valid || string.IsNullOrEmpty(form.Get("client_id")))
            {
                call.Reply(HttpStatusCode.BadRequest, new { error = "invalid_grant" });
                return;
            }
            string refreshToken = grant == "refresh_token" ? form.Get("refresh_token") : NextId("refresh-");
            string accessToken = NextId("access-");
            _refreshTokens.Add(refreshToken);
            _accessTokens.Add(accessToken);
            call.Reply(HttpStatusCode.OK, new { access_token = accessToken, token_type = "Bearer", expires_in = 3600, refresh_token = refreshToken });
        }

        /// <summary>
        /// One request: its decoded path segments, query, body, and the ways to answer it.
        /// </summary>
        private sealed class Call
        {
            private readonly HttpListenerContext _context;

            public Call(HttpListenerContext context)
            {
                _context = context;
                Method = context.Request.HttpMethod;
                string raw = context.Request.RawUrl;
                int question = raw.IndexOf('?');
                Path = question < 0 ? raw : raw.Substring(0, question);
                Segments = Path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                Query = ParsePairs(question < 0 ? "" : raw.Substring(question + 1));
                using (var body = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(body);
                    Body = body.ToArray();
                }
            }

            public string Method { get; private set; }
            /// <summary>The path as sent, still encoded.</summary>
            public string Path { get; private set; }
            public string[] Segments { get; private set; }
            public Dictionary<string, string> Query { get; private set; }
            public byte[] Body { get; private set; }

            public Dictionary<string, string> Form
            {
                get { return ParsePairs(Encoding.UTF8.GetString(Body)); }
            }

            public JObject Json
            {
                get { return JObject.Parse(Encoding.UTF8.GetString(Body)); }
            }

            public string Header(string name)
            {
                return _context.Request.Headers[name];
            }

            /// <summary>
            /// The parts of a multipart/form-data body: name, file name (null for a field) and bytes.
            /// </summary>
            public List<Tuple<string, string, byte[]>> Parts()
            {
                string type = _context.Request.ContentType ?? "";
                string boundary = type.Substring(type.IndexOf("boundary=", StringComparison.Ordinal) + 9).Trim('"');
                byte[] delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
                var body = new byte[Body.Length + 2];
                body[0] = (byte)'\r';
                body[1] = (byte)'\n';
                Body.CopyTo(body, 2);
                var parts = new List<Tuple<string, string, byte[]>>();
                int at = IndexOf(body, delimiter, 0);
                while (at >= 0)
                {
                    int start = at + delimiter.Length;
                    if (body.Length >= start + 2 && body[start] == '-' && body[start + 1] == '-')
                        break;
                    start += 2;
                    int next = IndexOf(body, delimiter, start);
                    int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                    if (next < 0 || headerEnd < 0 || headerEnd > next)
                        break;
                    string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                    var content = new byte[next - headerEnd - 4];
                    Array.Copy(body, headerEnd + 4, content, 0, content.Length);
                    parts.Add(Tuple.Create(HeaderValue(headers, "name"), HeaderValue(headers, "filename"), content));
                    at = next;
                }
                return parts;
            }

            public void Reply(HttpStatusCode status, object json)
            {
                Send(status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(json)));
            }

            /// <summary>
            /// Content, or the part that a Range header ("bytes=first-last") asks for (206).
            /// </summary>
            public void ReplyContent(byte[] content)
            {
                string range = Header("Range");
                if (range == null || !range.StartsWith("bytes="))
                {
                    Send(HttpStatusCode.OK, "application/octet-stream", content);
                    return;
                }
                string[] ends = range.Substring(6).Split('-');
                long first = long.Parse(ends[0]);
                long last = ends[1].Length == 0 ? content.Length - 1 : Math.Min(long.Parse(ends[1]), content.Length - 1);
                if (first > last)
                {
                    _context.Response.AddHeader("Content-Range", "bytes */" + content.Length);
                    Send((HttpStatusCode)416, "application/octet-stream", new byte[0]);
                    return;
                }
                _context.Response.AddHeader("Content-Range", "bytes " + first + "-" + last + "/" + content.Length);
                Send(HttpStatusCode.PartialContent, "application/octet-stream", content.Skip((int)first).Take((int)(last - first + 1)).ToArray());
            }

            private void Send(HttpStatusCode status, string contentType, byte[] bytes)
            {
                var response = _context.Response;
                response.StatusCode = (int)status;
                response.ContentType = contentType;
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
                response.Close();
            }

            private static Dictionary<string, string> ParsePairs(string text)
            {
                var pairs = new Dictionary<string, string>();
                foreach (string pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int equals = pair.IndexOf('=');
                    pairs[WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals))] = equals < 0 ? "" : WebUtility.UrlDecode(pair.Substring(equals + 1));
                }
                return pairs;
            }

            private static string HeaderValue(string headers, string name)
            {
                string key = " " + name + "=\"";
                int at = headers.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                return at < 0 ? null : headers.Substring(at + key.Length, headers.IndexOf('"', at + key.Length) - at - key.Length);
            }

            private static int IndexOf(byte[] bytes, byte[] find, int start)
            {
                for (int i = start; i <= bytes.Length - find.Length; i++)
                {
                    int j = 0;
                    while (j < find.Length && bytes[i + j] == find[j])
                        j++;
                    if (j == find.Length)
                        return i;
                }
                return -1;
            }
        }
    }

    internal static class DictionaryExtensions
    {
        public static string Get(this Dictionary<string, string> pairs, string key)
        {
            string value;
            return pairs.TryGetValue(key, out value) ? value : null;
        }
    }
}
