/*
 * Adds bearer-token authentication, endpoint lookup and retry to the base request helpers for this
 * drive API. Callers pass a path and a PathTypes value, and FormatUrl turns relative paths into
 * full URLs using the metadata or content base from Endpoints. Endpoints is fetched once and
 * cached for all instances for up to three days. Each request runs inside RetryBlock, which waits
 * and retries on throttling (429) and server errors (500). A SecurityException leads to one token
 * refresh and a single final attempt.
 */
using CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects;
using CoveUtil;
using Newtonsoft.Json;
using Rebex.Net;
using System;
using System.IO;
using System.Net;
using System.Security;

namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive
{
    internal class AmazonCloudDriveOAuthBase : AmazonCloudDriveBase
    {
        /// <summary>
        /// Selects which base URL FormatUrl puts in front of a path: the metadata endpoint, the
        /// content endpoint, or none when the path is already a full URL.
        /// </summary>
        public enum PathTypes
        {
            RelativeMetadata,
            RelativeContent,
            Absolute,
        }

        /// <summary>
        /// Its AccessToken is read again on each attempt, so a token renewed by ForceRefresh is
        /// used by later attempts.
        /// </summary>
        private Token _token;
        private static Tracing<TracingAreaNames> _tracing = new Tracing<TracingAreaNames>(ComponentTracingHost.Instance, TracingAreaNames.ApiAmazonCloudDrive);
        /// <summary>
        /// Static, so all instances share one cached endpoint lookup, guarded by the static
        /// _endpointsLock.
        /// </summary>
        private static DateTime _endpointsAge = DateTime.MinValue;
        private static Endpoints _endpoints = null;

        public Endpoints Endpoints
        {
            get
            {
                lock (_endpointsLock)
                {
                    // Fetches again when nothing is cached, when the stored age is later than the
                    // current time, or when the cache is over three days old. For example, an age
                    // of four days fetches again, while an age of two days returns the cached
                    // object. The fetch uses an absolute URL, so it does not depend on Endpoints
                    // itself.
                    if (_endpoints == null || _endpointsAge > DateTime.UtcNow || (DateTime.UtcNow - _endpointsAge) > TimeSpan.FromDays(3))
                        _endpoints = RequestBlock("https://drive.amazonaws.com/drive/v1/account/endpoint", PathTypes.Absolute, request =>
                        {
                            request.Method = "GET";
                            using (var response = request.GetResponse())
                            using (var stream = response.GetResponseStream())
                            using (var sr = new StreamReader(stream))
                            {
                                // The age is stamped when a response arrives, before its body is
                                // parsed.
                                _endpointsAge = DateTime.UtcNow;
                                return JsonConvert.DeserializeObject<Endpoints>(sr.ReadToEnd());
                            }
                        });
                    return _endpoints;
                }
            }
        }
        /// <summary>
        /// Per-instance lock that serializes the check-and-refresh step in RequestBlock&lt;T&gt;.
        /// </summary>
        private object _tokenRefreshLock = new object();
        private static object _endpointsLock = new object();

        public AmazonCloudDriveOAuthBase(Token token)
            : base(token.ClientId, token.ClientSecret)
        {
            _token = token;
        }

        /// <summary>
        /// Trims trailing slashes from the base and appends the path unchanged, so relative paths
        /// must start with '/'. For example, a base ending in 'v1/' and the path '/nodes' give
        /// '.../v1/nodes'. Reading Endpoints here can trigger the endpoint fetch.
        /// </summary>
        private string FormatUrl(string urlPath, PathTypes pathType)
        {
            switch (pathType)
            {
                case PathTypes.RelativeMetadata:
                    return string.Format("{0}{1}", Endpoints.metadataUrl.TrimEnd('/'), urlPath);
                case PathTypes.RelativeContent:
                    return string.Format("{0}{1}", Endpoints.contentUrl.TrimEnd('/'), urlPath);
                case PathTypes.Absolute:
                default:
                    return urlPath;
            }
        }
        /// <summary>
        /// Resolves the path the same way RequestBlock&lt;T&gt; does, but does not add the
        /// Authorization header or retry handling.
        /// </summary>
        protected HttpWebRequest GetRequest(string urlPath, PathTypes pathType)
        {
            var url = FormatUrl(urlPath, pathType);
            return base.GetRequest(url);
        }

        /// <summary>
        /// Both base overloads without a PathTypes argument throw, so every request in this class
        /// must go through path resolution and the bearer header.
        /// </summary>
        protected override void RequestBlock(string url, Action<HttpWebRequest> action)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Wraps the action so it returns a placeholder false, which gives actions the same
        /// authentication, retry and refresh handling as the generic overload.
        /// </summary>
        protected void RequestBlock(string url, PathTypes pathType, Action<HttpWebRequest> action)
        {
            RequestBlock(url, pathType, request =>
            {
                action(request);
                return false;
            });
        }
        protected override T RequestBlock<T>(string urlPath, Func<HttpWebRequest, T> func)
        {
        throw new NotSupportedException();
        }
        protected T RequestBlock<T>(string urlPath, PathTypes pathType, Func<HttpWebRequest, T> func)
        {
            // Token held when the call started; after a SecurityException it is compared with the
            // current token to tell whether another caller has already refreshed it.
            var token = _token.AccessToken;
            Func<HttpWebRequest, T> authFunc = request =>
            {
                // Built from _token on each attempt rather than from the captured value, so the
                // final attempt after a refresh sends the new token.
                request.Headers.Add("Authorization", "Bearer " + _token.AccessToken);
                return func(request);
            };
            try
            {
                // Every attempt resolves the URL again and runs func again, so func must be safe
                // to repeat.
                return RetryBlock.Run<HttpProtocolException, T>(() => base.RequestBlock(FormatUrl(urlPath, pathType), authFunc), control =>
                {
                    // Only 429 and 500 are handled here; for other statuses ShouldRetry is not
                    // set.
                    if (control.BlockException.StatusCode == (HttpStatusCode)429 || //Too Many Requests
                        control.BlockException.StatusCode == HttpStatusCode.InternalServerError) //Assume it means the same thing.
                    {
                        var retryAfterSeconds = 0;
                        var we = control.BlockException.InnerException as WebException;
                        // Only a whole number of seconds parses. A missing header or a date-form
                        // header leaves retryAfterSeconds at 0, and the linear backoff below is
                        // used instead.
                        if (we != null && we.Response != null) int.TryParse(we.Response.Headers["Retry-After"], out retryAfterSeconds);
                        // Retrying stops once ConsecutiveFailureCount reaches 10.
                        if (control.ConsecutiveFailureCount < 10)
                        {
                            if (retryAfterSeconds > 0)
                            {
                                _tracing.TraceWarning("Server is throttling us, waiting recommended {0:#,0}ms and retrying.", retryAfterSeconds * 1000);
                                control.ShouldRetry = true;
                                System.Threading.Thread.Sleep(retryAfterSeconds * 1000);
                            }
                            else
                            {
                                // Linear backoff: a count of 3 waits 3000 ms.
                                _tracing.TraceWarning("Server is throttling us, waiting {0:#,0}ms and retrying.", control.ConsecutiveFailureCount * 1000);
                                control.ShouldRetry = true;
                                System.Threading.Thread.Sleep(control.ConsecutiveFailureCount * 1000); //Backoff, and you're probably going to call back into .RequestBlock without locking this thread, but we won't regress much in that case.
                            }
                            // Also tells the current I/O thread, if there is one, to slow its
                            // reads or its writes, depending on its type.
                            var ioth = IoThread.Current;
                            if (ioth != null)
                            {
                                if (ioth.IoThreadType == IoThread.IoThreadTypes.Read)
                                    ioth.Throttling.BackoffRead();
                                else
                                    ioth.Throttling.BackoffWrite();
                            }
                        }
                    }
                });
            }
            catch (SecurityException)
            {
                // Only a caller whose failed token still matches the current one forces a refresh;
                // callers that arrive later see a changed AccessToken and skip it.
                lock (_tokenRefreshLock)
                {
                    if (token == _token.AccessToken)
                        _token.ForceRefresh();
                }

                //Just one more attempt and we give up.
                return base.RequestBlock(FormatUrl(urlPath, pathType), authFunc);
            }
        }
    }
}
