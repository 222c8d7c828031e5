// Stand-in for the maker's CloudDriveComm library: the arguments of the tasks the UI starts in the
// service, and the results the service writes back into them (CloudDriveComm.Info.TaskStates).
using System;

namespace CloudDriveComm.Info.TaskStates
{
    public sealed class CleanupTaskState
    {
        public string DriveName { get; set; }
    }

    public sealed class ClearCacheTaskState
    {
        public string DriveName { get; set; }
        public bool UnpinMetadata { get; set; }
    }

    /// <summary>
    /// Adds a credential to a provider.
    /// </summary>
    public sealed class ConnectTaskState
    {
        public Guid ProviderUid { get; set; }
        public string ProviderName { get; set; }
        public string SecretName { get; set; }
        public string ProviderMetadataText { get; set; }
        public string ProviderSecretText { get; set; }
    }

    /// <summary>
    /// Creates a drive, or attaches one that is stored on the provider.
    /// </summary>
    public sealed class CreateCloudPartTaskState
    {
        public enum FileSystems
        {
            NTFS,
            ReFS,
        }

        public Guid ProviderUid { get; set; }
        public Guid ProviderSecretUid { get; set; }
        public Guid CloudPartUid { get; set; }
        public string CloudPartParentPath { get; set; }
        public string ProviderMetadataText { get; set; }
        public ulong Size { get; set; }
        public ulong CacheSize { get; set; }
        public bool WriteCacheFixed { get; set; }
        public ulong WriteMapMaximumSize { get; set; }
        public bool FormatDrive { get; set; }
        public FileSystems FileSystem { get; set; }
        public ulong ClusterSize { get; set; }
        public byte[] EncryptionKey { get; set; }
        public byte[] EncryptionKeyValidationIV { get; set; }
        public bool SaveEncryptionKey { get; set; }
        public bool ForceAttach { get; set; }
        public bool? IsReadOnly { get; set; }
    }

    /// <summary>
    /// Deletes a drive stored on the provider.
    /// </summary>
    public sealed class DeleteCloudDriveTaskState
    {
        public Guid CloudPartUid { get; set; }
        public Guid ProviderUid { get; set; }
        public Guid ProviderSecretUid { get; set; }
        public string ProviderMetadataText { get; set; }
    }

    public sealed class DestroyTaskState
    {
        public Guid CloudPartUid { get; set; }
        public string DriveName { get; set; }
    }

    public sealed class LogOutTaskState
    {
        public Guid ProviderCredentialUid { get; set; }
        public string CredentialName { get; set; }
    }

    public sealed class ModifyDriveTaskState
    {
        public enum ModifyDriveActions
        {
            AssignDriveLetter,
            UnassignDriveLetter,
        }

        public Guid DriveUid { get; set; }
        public string DriveName { get; set; }
        public ModifyDriveActions ModifyDriveAction { get; set; }
        public bool ForceUnassign { get; set; }
        public string ResultText { get; set; }
        /// <summary>
        /// Set when the letter could not be removed because the volume is in use.
        /// </summary>
        public bool ResultUnassignInUse { get; set; }
    }

    public sealed class PinDiskMetadataTaskState
    {
    }

    public sealed class QueryShrinkSizeTaskState
    {
        public string DriveName { get; set; }
        public ShrinkSizeInfo ResultMinimumSize { get; set; }
    }

    public sealed class ReauthorizeMountTaskState
    {
        public Guid CloudDriveUid { get; set; }
        public string DriveName { get; set; }
        public string ProviderName { get; set; }
        public string ProviderSecretText { get; set; }
    }

    public sealed class ReauthorizeTaskState
    {
        public string DriveName { get; set; }
        public string ProviderName { get; set; }
        public string ProviderSecretText { get; set; }
    }

    public sealed class RefreshProviderCredentialTaskState
    {
        public Guid CredentialUid { get; set; }
        public string CredentialName { get; set; }
        public string ProviderName { get; set; }
    }

    public sealed class RemountTaskState
    {
        public string DriveName { get; set; }
    }

    public sealed class RenameTaskState
    {
        public string OldDriveName { get; set; }
        public string NewDriveName { get; set; }
    }

    public sealed class ResizeTaskState
    {
        public Guid CloudPartUid { get; set; }
        public string DriveName { get; set; }
        public ulong NewSize { get; set; }
        public ulong NewCacheSize { get; set; }
        public bool WriteCacheFixed { get; set; }
        public ulong WriteMapMaximumSize { get; set; }
        /// <summary>
        /// Set when the drive grew but its volume could not be extended.
        /// </summary>
        public bool ResultVolumeNotExtended { get; set; }
    }

    public sealed class RetryMountTaskState
    {
        public Guid CloudDriveUid { get; set; }
        public string DriveName { get; set; }
    }

    public sealed class SetCacheSizeTaskState
    {
        public string DriveName { get; set; }
        public ulong NewCacheSize { get; set; }
        public bool WriteCacheFixed { get; set; }
        public ulong WriteMapMaximumSize { get; set; }
    }

    public sealed class SetDuplicationTaskState
    {
        public string DriveName { get; set; }
        public uint DuplicationCount { get; set; }
        public bool PinnedDataDuplication { get; set; }
    }

    public sealed class SetReadOnlyTaskState
    {
        public Guid DriveUid { get; set; }
        public string DriveName { get; set; }
        public bool IsReadOnly { get; set; }
        public bool Force { get; set; }
        /// <summary>
        /// Set when the volume could not be locked to change it.
        /// </summary>
        public bool ResultAccessDenied { get; set; }
    }

    /// <summary>
    /// Unlocks an encrypted drive with a key or a passphrase.
    /// </summary>
    public sealed class UnlockTaskState
    {
        public Guid CloudDriveUid { get; set; }
        public string DriveName { get; set; }
        public byte[] Key { get; set; }
        public string Passphrase { get; set; }
        public bool SaveEncryptionKey { get; set; }
    }

    public sealed class UnmountTaskState
    {
        public Guid CloudPartUid { get; set; }
        public bool ForceUnmount { get; set; }
    }

    public sealed class ValidateLoginsTaskState
    {
    }

    public sealed class VerifyDataTaskState
    {
        public string DriveName { get; set; }
    }
}
