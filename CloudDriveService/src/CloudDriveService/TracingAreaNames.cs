namespace CloudDriveService
{
    /// <summary>
    /// The service's tracing areas.
    /// </summary>
    internal enum TracingAreaNames
    {
        ApiAmazonCloudDrive,
    }
}
