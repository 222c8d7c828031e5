/*
 * Holds a kind, a next-page token, an incomplete-search flag and an array of File entries.
 */
namespace CloudDriveService.Cloud.Providers.Apis.GoogleDrive.Info
{
    internal sealed class FileList
    {
        public string kind;
        public string nextPageToken;
        public bool incompleteSearch;
        public File[] files;
    }
}
