/*
 * Holds one deserialized page of a bucket listing: the continuation token, the folder-style
 * prefixes and the objects found on that page.
 */
using System.Collections.Generic;

namespace CloudDriveService.Cloud.Providers.Apis.GoogleCloudStorage.Info
{
    class ObjectListResponse
    {
        public string nextPageToken;
        public IEnumerable<string> prefixes;
        public IEnumerable<StoredObject> items;
    }
}
