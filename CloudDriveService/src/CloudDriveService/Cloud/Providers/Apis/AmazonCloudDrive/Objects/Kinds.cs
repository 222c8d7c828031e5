namespace CloudDriveService.Cloud.Providers.Apis.AmazonCloudDrive.Objects
{
    /// <summary>
    /// Node kinds and statuses, named as the JSON writes them.
    /// </summary>
    internal enum Kinds
    {
        FILE,
        FOLDER,
        ASSET,
    }

    internal enum Statuses
    {
        AVAILABLE,
        TRASH,
        PURGED,
        PENDING,
    }
}
