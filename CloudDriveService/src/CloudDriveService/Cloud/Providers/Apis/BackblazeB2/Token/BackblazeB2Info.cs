/*
 * Plain data holders with public fields and no behavior: a token response carrying account, token,
 * URL and part-size values, plus records for buckets, file lists, deleted files, errors, lifecycle
 * rules and upload URLs. They link only through arrays: Buckets holds Bucket items, each Bucket
 * holds LifecycleRule items, and FileList holds File items beside nextFileName.
 */
using System;

namespace CloudDriveService.Cloud.Providers.Apis.BackblazeB2.Token
{
    internal sealed class BackblazeB2TokenResponse
    {
        #region Public Fields

        public string accountId;
        public string authorizationToken;
        public string apiUrl;
        public string downloadUrl;
        /// <summary>
        /// Nullable, so a missing size stays null instead of reading as zero; callers must check
        /// HasValue first.
        /// </summary>
        public ulong? recommendedPartSize;
        public ulong? absoluteMinimumPartSize;

        #endregion Public Fields
    }

}

namespace CloudDriveService.Cloud.Providers.Apis.BackblazeB2.Info
{
    using System;

    [Serializable]
    internal sealed class Bucket
    {
        #region Public Fields

        public string accountId;
        public string bucketId;
        public string bucketName;
        public string bucketType;
        public LifecycleRule[] lifecycleRules;
        public string revision;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class Buckets
    {
        #region Public Fields

        /// <summary>
        /// Array and string fields stay null when nothing assigns them, so readers must handle a
        /// null list as well as an empty one.
        /// </summary>
        public Bucket[] buckets;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class ErrorInstance
    {
        #region Public Fields

        public string status;
        public string code;
        public string message;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class DeletedFile
    {
        #region Public Fields

        public string fileId;
        public string fileName;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class FileList
    {
        #region Public Fields

        public File[] files;
        public string nextFileName;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class LifecycleRule
    {
        #region Public Fields

        /// <summary>
        /// Both day counts are nullable, so an unset value differs from zero days.
        /// </summary>
        public ulong? daysFromHidingToDeleting;
        public ulong? daysFromUploadingToHiding;
        public string fileNamePrefix;

        #endregion Public Fields
    }

    [Serializable]
    internal sealed class UploadUrl
    {
        #region Public Fields

        public string bucketId;
        public string uploadUrl;
        public string authorizationToken;
        #endregion Public Fields
    }
}
