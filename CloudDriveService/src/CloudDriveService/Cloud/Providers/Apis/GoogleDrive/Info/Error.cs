/*
 * An Error carries a numeric code, a message and an array of ErrorInstance entries; ErrorWrapper
 * nests one Error under its error field.
 */
namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class Error
    {
        public int code;
        public string message;
        public ErrorInstance[] errors;
    }

    internal sealed class ErrorWrapper
    {
        public Error error;
    }
}
