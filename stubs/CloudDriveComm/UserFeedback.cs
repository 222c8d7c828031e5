// Stand-in for the maker's CloudDriveComm library: the notices the service leaves for the user
// (CloudDriveComm.Info.UserFeedback).
using System;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info.UserFeedback
{
    public abstract class UserFeedbackInfo : StorableBase
    {
        /// <summary>
        /// When the notice was raised, in UTC.
        /// </summary>
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// A task has ended; TaskState is the task's state with the results the service wrote in.
    /// </summary>
    public sealed class TaskEndedInfo : UserFeedbackInfo
    {
        public string TaskName { get; set; }
        public object TaskState { get; set; }
        public bool WasError { get; set; }
        public string TaskErrorMessage { get; set; }
    }

    public sealed class DriveUnmountableInfo : UserFeedbackInfo
    {
        public Guid CloudDriveUid { get; set; }
        public CloudDriveInfo.UnmountableReasons UnmountableReason { get; set; }
        public string UnmountableError { get; set; }
    }

    public sealed class IoErrorInfo : UserFeedbackInfo
    {
        public enum IoTypes
        {
            Read,
            Write,
        }

        /// <summary>
        /// Whether the error was at the provider or at the local cache.
        /// </summary>
        public enum IoErrorLocations
        {
            CloudDrive,
            CloudDrivePart,
        }

        public enum IoErrorTypes
        {
            CriticalError,
            Timeout,
            CriticalTimeout,
            ChecksumFail,
            ConcurrentModify,
            DiskThrottle,
        }

        public enum IoErrorResolutionTypes
        {
            NoActionRequired,
            DiskThrottleIoSlowed,
            DriveDetachRequired,
        }

        public Guid CloudDriveUid { get; set; }
        public IoTypes IoType { get; set; }
        public IoErrorLocations IoErrorLocation { get; set; }
        public IoErrorTypes IoErrorType { get; set; }
        public IoErrorResolutionTypes IoErrorResolution { get; set; }
        public string ErrorMessage { get; set; }
        public int ErrorCount { get; set; }
    }

    /// <summary>
    /// A read or write failed on one copy of a duplicated chunk and another copy served it.
    /// </summary>
    public sealed class IoRecoveryInfo : UserFeedbackInfo
    {
        public enum IoTypes
        {
            Read,
            Write,
        }

        public Guid CloudDriveUid { get; set; }
        public IoTypes IoType { get; set; }
        public int ErrorCount { get; set; }
    }

    public sealed class LocalCloudPartDeleteErrorInfo : UserFeedbackInfo
    {
        public string CloudPartPath { get; set; }
    }

    public sealed class NeedsCleanupInfo : UserFeedbackInfo
    {
        public Guid CloudDriveUid { get; set; }
    }

    public sealed class NotAuthorizedInfo : UserFeedbackInfo
    {
        public Guid CloudDriveUid { get; set; }
    }

    public sealed class RemoteControlInfo : UserFeedbackInfo
    {
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// The drive was not shut down cleanly; the flags tell which of its maps were recovered.
    /// </summary>
    public sealed class UnsafeStartInfo : UserFeedbackInfo
    {
        public Guid CloudDriveUid { get; set; }
        public bool UnsafeStart { get; set; }
        public bool UnsafeStartCache { get; set; }
        public bool UnsafeStartReadMap { get; set; }
        public bool UnsafeStartPinMap { get; set; }
        public bool UnsafeStartWriteMap { get; set; }
    }

    public sealed class UpdateAvailableInfo : UserFeedbackInfo
    {
        public string LatestVersion { get; set; }
    }
}
