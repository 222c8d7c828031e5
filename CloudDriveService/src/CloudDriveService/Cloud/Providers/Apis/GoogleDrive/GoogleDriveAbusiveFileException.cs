using System;
using System.Net;

using CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive
{
    // Represents an HTTP error where a file is blocked because it is abusive.
    internal sealed class GoogleDriveAbusiveFileException : GoogleDriveHttpProtocolException
    {
        /// <summary>
        /// Passes the status, cause and error entry unchanged to the base, so callers can catch
        /// abusive-file blocks separately from other protocol errors.
        /// </summary>
        public GoogleDriveAbusiveFileException(HttpStatusCode httpStatusCode, Exception innerException, ErrorInstance errorInstance)
            : base(httpStatusCode, innerException, errorInstance)
        {
        }
    }
}
