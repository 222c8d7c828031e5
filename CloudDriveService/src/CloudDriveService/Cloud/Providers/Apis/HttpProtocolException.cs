namespace CloudDriveService.Cloud.Providers.Apis
{
    using System;
    using System.Net;

    /// <summary>
    /// A provider's web API answered with a failure status, or (StatusCode 0) did not answer at
    /// all; InnerException is the WebException, whose Response carries the reply's headers.
    /// </summary>
    internal class HttpProtocolException : Exception
    {
        public HttpProtocolException(HttpStatusCode statusCode, Exception innerException)
            : base("The server answered " + (int)statusCode + " " + statusCode + ".", innerException)
        {
            this.StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
