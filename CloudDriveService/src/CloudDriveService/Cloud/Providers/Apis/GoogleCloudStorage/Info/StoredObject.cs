/*
 * Receives an object's JSON metadata, of which only the name is kept.
 */
namespace CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage.Info
{
    class StoredObject
    {
        public string name;
    }
}
