using System;
using System.Net;

using CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive
{
    /// <summary>
    /// A failure reply from Google Drive, with the first error entry of its body.
    /// </summary>
    internal class GoogleDriveHttpProtocolException : HttpProtocolException
    {
        public GoogleDriveHttpProtocolException(HttpStatusCode httpStatusCode, Exception innerException, ErrorInstance errorInstance)
            : base(httpStatusCode, innerException)
        {
            ErrorInstance = errorInstance;
        }

        public ErrorInstance ErrorInstance { get; private set; }
    }
}
