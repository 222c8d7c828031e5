// Stand-in for the maker's CloudDriveComm library: the store item types of the service (CloudDriveComm.Info).
using System;
using System.Collections.Generic;
using System.Linq;
using CloudDriveComm.Info.ProviderMetadata;
using CoveNative.Info;
using CoveUtil.OmniStore;

namespace CloudDriveComm.Info
{
    /// <summary>
    /// The root of the service's drives; tasks that act on all drives are started on it.
    /// </summary>
    public sealed class CloudDrivesInfo : StorableBase
    {
    }

    /// <summary>
    /// One cloud drive known to this computer. Its per-drive options, statistics and key blob are
    /// its children in the store.
    /// </summary>
    public sealed class CloudDriveInfo : StorableBase
    {
        public enum MountStates
        {
            NotMounted,
            Created,
            Initializing,
            Connecting,
            Upgrading,
            Mounting,
            Mounted,
            Unloading,
            Unmounting,
        }

        public enum UnmountableReasons
        {
            None,
            ProviderNotFound,
            CorruptMetadata,
            CommError,
            Unauthorized,
            ForceUnmounted,
            NeedsEncryptionKey,
            WrongEncryptionKey,
            NeedsRetry,
        }

        /// <summary>
        /// What the download speed estimate assumes in place of the drive's own options.
        /// </summary>
        public sealed class MinimumDownloadSpeedOptions
        {
            public int? OverrideReadThreadCount { get; set; }
            public ulong? OverrideMinimumReadSize { get; set; }
            public TimeSpan? MaximumReadTime { get; set; }
        }

        /// <summary>
        /// How long a read may take before it counts as too slow, unless the caller sets its own.
        /// </summary>
        private static readonly TimeSpan DefaultMaximumReadTime = TimeSpan.FromSeconds(30d);

        public Guid Uid { get; set; }
        public string Name { get; set; }
        public bool IsOnline { get; set; }
        public bool IsNoProvider { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsDestroyed { get; set; }
        public bool NeedsCleanup { get; set; }
        public Guid ProviderUid { get; set; }
        public string CredentialName { get; set; }
        public Dictionary<string, string> CredentialValues { get; set; }

        public ulong Size { get; set; }
        public uint BlockSize { get; set; }
        public ulong ChunkSize { get; set; }
        public ulong ChunkCacheSizeHint { get; set; }
        public uint ChunkDuplicationCount { get; set; }
        public bool PartialChunkDuplication { get; set; }
        public bool PinnedChunkDuplication { get; set; }
        public ulong? ProviderUsedSpace { get; set; }
        public ulong? ProviderFreeSpace { get; set; }
        public bool WriteThresholdNotMet { get; set; }

        public ulong CacheSize { get; set; }
        public bool WriteCacheFixed { get; set; }
        public ulong WriteMapMaximumSize { get; set; }
        public ulong CacheChunkSize { get; set; }
        public bool CacheMultipleChunks { get; set; }
        public ulong CacheChunkCount { get; set; }

        public string CloudPartPath { get; set; }
        public string CloudPartVolumePath { get; set; }
        public Guid CloudPartVolumeId { get; set; }
        public uint? StorageDeviceNumber { get; set; }

        public DateTime FirstSeenTime { get; set; }
        public DateTime? CreatedTimeUtc { get; set; }
        public string CreatedCloudDriveVersion { get; set; }
        public DateTime LastMountedAt { get; set; }

        public MountStates MountState { get; set; }
        public UnmountableReasons UnmountableReason { get; set; }
        public string UnmountableError { get; set; }
        public double? UpgradingPercentDone { get; set; }
        public string UpgradingReason { get; set; }

        public ProviderMetadataBase.EncryptionAlgorithms EncryptionAlgorithm { get; set; }
        public ProviderMetadataBase.EncryptionTypes EncryptionType { get; set; }
        public ProviderMetadataBase.KeyTypes KeyType { get; set; }
        public ProviderMetadataBase.ChecksumAlgorithms ChecksumAlgorithm { get; set; }

        public bool UnsafeStart { get; set; }
        public bool UnsafeStartCache { get; set; }
        public bool UnsafeStartPinMap { get; set; }
        public bool UnsafeStartWriteMap { get; set; }
        public bool UnsafeRecovering { get; set; }
        public bool UnsafeRecoveryQueued { get; set; }

        /// <summary>
        /// The drive's name; an unnamed drive is called by the label, or else the first access
        /// path, of its volumes.
        /// </summary>
        public string GetName(Store store)
        {
            if (!string.IsNullOrWhiteSpace(Name))
                return Name;
            var volumes = GetBasicVolumes(store);
            var label = volumes.Select(v => v.FileSystemProperties.pwszLabel).FirstOrDefault(l => !string.IsNullOrWhiteSpace(l));
            if (label != null)
                return label;
            return volumes.Where(v => v.AccessPaths != null).SelectMany(v => v.AccessPaths).Select(p => p.sAccessPath).FirstOrDefault() ?? "";
        }

        /// <summary>
        /// The volumes on the drive's disk, the basic disk whose index is the drive's device number.
        /// </summary>
        public IEnumerable<VdsBasicVolume> GetBasicVolumes(Store store)
        {
            if (StorageDeviceNumber == null)
                return new VdsBasicVolume[0];
            var disk = store.GetObjects<BasicDiskInfo>().Select(d => d.Value).FirstOrDefault(d => d != null && d.DiskIndex == StorageDeviceNumber.Value);
            if (disk == null || disk.BasicVolumes == null)
                return new VdsBasicVolume[0];
            return store.GetObjects<BasicVolumeInfo>().Select(v => v.Value).Where(v => v != null && disk.BasicVolumes.Contains(v.VolumeProperties.id)).ToArray();
        }

        public ProviderInfo GetProvider(Store store)
        {
            return store.GetObjects<ProviderInfo>().FirstOrDefault(p => p.ProviderUid == ProviderUid);
        }

        public string GetEncryptionDescriptionText(bool keyIsSaved)
        {
            switch (EncryptionType)
            {
                case ProviderMetadataBase.EncryptionTypes.None:
                    return "This drive is not encrypted.";
                case ProviderMetadataBase.EncryptionTypes.Obfuscate:
                    return "Data is obfuscated, but anyone with this software can read it.";
            }
            string algorithm = EncryptionAlgorithm == ProviderMetadataBase.EncryptionAlgorithms.AES128 ? "AES 128-bit CBC" : "AES 256-bit CBC";
            string unlock = EncryptionType == ProviderMetadataBase.EncryptionTypes.Passphrase ? "a passphrase" : "a key";
            return string.Format("Full drive encryption is enabled using {0}, unlocked with {1}.", algorithm, unlock) + "\r\n" +
                (keyIsSaved ? "The key is saved on this computer, so the drive unlocks by itself when it is mounted." : "The drive must be unlocked each time it is mounted.");
        }

        public string GetValidationText()
        {
            switch (ChecksumAlgorithm)
            {
                case ProviderMetadataBase.ChecksumAlgorithms.SHA1:
                    return "Data is validated with SHA-1 checksums.";
                case ProviderMetadataBase.ChecksumAlgorithms.CRC64:
                    return "Data is validated with CRC-64 checksums.";
                case ProviderMetadataBase.ChecksumAlgorithms.HkdfSha256:
                    return "Data is validated and authenticated with HMAC-SHA256.";
                default:
                    return "Data is not validated.";
            }
        }

        /// <summary>
        /// The download speed, in bytes per second, that the drive needs so that its reads finish in
        /// time: every read thread fetches at least one minimum read unit (never less than a
        /// sector), and the threads share the speed, so together they must move threads × read size
        /// within the maximum read time. Null when the read thread count is not known.
        /// </summary>
        public ulong? GetEstimatedMinimumDownloadSpeedBPS(Store store, MinimumDownloadSpeedOptions options)
        {
            var driveOptions = store.GetFirstObject<CloudDriveOptions>(this);
            int threads = options.OverrideReadThreadCount ?? driveOptions?.IoManagerReadThreads ?? 0;
            if (threads <= 0)
                return null;
            ulong readSize = Math.Max(options.OverrideMinimumReadSize ?? driveOptions?.MinimumReadSize ?? 0UL, BlockSize);
            TimeSpan readTime = options.MaximumReadTime ?? DefaultMaximumReadTime;
            return (ulong)Math.Ceiling(threads * (double)readSize / readTime.TotalSeconds);
        }
    }

    /// <summary>
    /// The service's options. The UI changes a clone and hands it to Comm1.SetOptions.
    /// </summary>
    public sealed class Options : StorableBase
    {
        public bool CheckForUpdates { get; set; }
        public int ForceUpdateCheckCount { get; set; }
        public bool EnableRemoteControl { get; set; }
        public bool AutoRetryMount { get; set; }
        public bool ShowRetryErrors { get; set; }
        public bool ShowExperimentalProviders { get; set; }
        public bool CloudFsTracing { get; set; }
        public bool ServiceTracing { get; set; }

        public bool StopUploadingOnError { get; set; }
        public bool StopUploadingOnSecurityError { get; set; }
        public IEnumerable<int> StopUploadingOnHttpErrors { get; set; }
        public bool StopUploadingOnVerificationError { get; set; }

        public bool NoCacheHandleCaching { get; set; }
        public bool NoRamCache { get; set; }
        public bool NoShortCircuit { get; set; }
        public bool NoWriteThreadBoosting { get; set; }
        public bool NoReadKernelBuffering { get; set; }
        public bool NoWritePreBuffering { get; set; }

        public bool SimulateReadErrors { get; set; }
        public bool SimulateWriteErrors { get; set; }
        public bool SimulateReadTimeouts { get; set; }
        public bool SimulateReadLockups { get; set; }
        public bool SimulateWriteTimeouts { get; set; }
        public bool SimulateReadFailures { get; set; }
        public bool SimulateWriteFailures { get; set; }
        public bool SimulateSecurityErrors { get; set; }
        public bool SimulateErrorsInMount { get; set; }

        public bool AllowMissingChunks { get; set; }
        public bool AllowDuplicateChunks { get; set; }
        public bool IoManagerIgnoreChecksum { get; set; }
        public bool AllowNoProviderMount { get; set; }
    }

    /// <summary>
    /// The I/O options of one drive (a child of its CloudDriveInfo). The UI changes them on the
    /// stored object, so every setter reports the change.
    /// </summary>
    public class CloudDriveOptions : StorableBase
    {
        private int _IoManagerReadThreads;
        private int _IoManagerWriteThreads;
        private bool _IoManagerWriteThreadBackgroundIo;
        private int? _IoManagerMaximumConnectionCount;
        private bool _IoManagerWriteDisabled;
        private bool _IoManagerWriteVerification;
        private ulong? _MaximumReadBytesPerSecond;
        private ulong? _MaximumWriteBytesPerSecond;
        private bool _OverrideWriteThreshold;
        private ulong _WriteThreshold;
        private ulong _WriteThresholdMinutes;
        private bool _OverrideMinimumReadSize;
        private ulong? _MinimumReadSize;
        private bool _OverridePrefetch;
        private bool _PrefetchDisabled;
        private ulong _PrefetchSequentialBytes;
        private ulong _PrefetchBytes;
        private ulong _PrefetchTimeWindowMs;
        private bool _PinMetadata;
        private bool _PinDirectories;

        public int IoManagerReadThreads { get => _IoManagerReadThreads; set => Set(ref _IoManagerReadThreads, value); }
        public int IoManagerWriteThreads { get => _IoManagerWriteThreads; set => Set(ref _IoManagerWriteThreads, value); }
        public bool IoManagerWriteThreadBackgroundIo { get => _IoManagerWriteThreadBackgroundIo; set => Set(ref _IoManagerWriteThreadBackgroundIo, value); }
        public int? IoManagerMaximumConnectionCount { get => _IoManagerMaximumConnectionCount; set => Set(ref _IoManagerMaximumConnectionCount, value); }
        public bool IoManagerWriteDisabled { get => _IoManagerWriteDisabled; set => Set(ref _IoManagerWriteDisabled, value); }
        public bool IoManagerWriteVerification { get => _IoManagerWriteVerification; set => Set(ref _IoManagerWriteVerification, value); }
        public ulong? MaximumReadBytesPerSecond { get => _MaximumReadBytesPerSecond; set => Set(ref _MaximumReadBytesPerSecond, value); }
        public ulong? MaximumWriteBytesPerSecond { get => _MaximumWriteBytesPerSecond; set => Set(ref _MaximumWriteBytesPerSecond, value); }
        public bool OverrideWriteThreshold { get => _OverrideWriteThreshold; set => Set(ref _OverrideWriteThreshold, value); }
        public ulong WriteThreshold { get => _WriteThreshold; set => Set(ref _WriteThreshold, value); }
        public ulong WriteThresholdMinutes { get => _WriteThresholdMinutes; set => Set(ref _WriteThresholdMinutes, value); }
        public bool OverrideMinimumReadSize { get => _OverrideMinimumReadSize; set => Set(ref _OverrideMinimumReadSize, value); }
        public ulong? MinimumReadSize { get => _MinimumReadSize; set => Set(ref _MinimumReadSize, value); }
        public bool OverridePrefetch { get => _OverridePrefetch; set => Set(ref _OverridePrefetch, value); }
        public bool PrefetchDisabled { get => _PrefetchDisabled; set => Set(ref _PrefetchDisabled, value); }
        public ulong PrefetchSequentialBytes { get => _PrefetchSequentialBytes; set => Set(ref _PrefetchSequentialBytes, value); }
        public ulong PrefetchBytes { get => _PrefetchBytes; set => Set(ref _PrefetchBytes, value); }
        public ulong PrefetchTimeWindowMs { get => _PrefetchTimeWindowMs; set => Set(ref _PrefetchTimeWindowMs, value); }
        public bool PinMetadata { get => _PinMetadata; set => Set(ref _PinMetadata, value); }
        public bool PinDirectories { get => _PinDirectories; set => Set(ref _PinDirectories, value); }
    }

    /// <summary>
    /// The options that drives without their own use (a child of GlobalInfo).
    /// </summary>
    public sealed class CloudDriveGlobalOptions : CloudDriveOptions
    {
        /// <summary>
        /// Overrides nothing, as the default performance dialog leaves options it does not
        /// override: no thread counts, connection limit or throttling, upload threads doing
        /// background I/O.
        /// </summary>
        public void InitializeGlobalDefaults()
        {
            IoManagerReadThreads = 0;
            IoManagerWriteThreads = 0;
            IoManagerWriteThreadBackgroundIo = true;
            IoManagerMaximumConnectionCount = null;
            MaximumReadBytesPerSecond = null;
            MaximumWriteBytesPerSecond = null;
            OverrideWriteThreshold = false;
            OverrideMinimumReadSize = false;
            OverridePrefetch = false;
        }
    }

    /// <summary>
    /// The parent of the service-wide objects, such as the global drive options.
    /// </summary>
    public sealed class GlobalInfo : StorableBase
    {
    }

    /// <summary>
    /// A storage provider; its credentials are its children, and their drives theirs.
    /// </summary>
    public sealed class ProviderInfo : StorableBase
    {
        public enum ProviderVisibility
        {
            Default,
            Experimental,
            Internal,
            Invisible,
        }

        private bool _IsExpanded;

        public Guid ProviderUid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ConnectHelp { get; set; }
        public ProviderVisibility Visibility { get; set; }
        public string[] VisibilityReasons { get; set; }
        public bool IsExpanded { get => _IsExpanded; set => Set(ref _IsExpanded, value); }
        public bool SupportsDataDuplication { get; set; }
        public bool ForceUploadVerification { get; set; }
        public ulong? ChecksumBlockSize { get; set; }
        public ulong DefaultCacheSize { get; set; }
        public ulong DefaultChunkCacheSize { get; set; }
        public int? MaximumReadThreadCount { get; set; }
        public int? MaximumWriteThreadCount { get; set; }
        public ulong? MaximumReadBytesPerSecond { get; set; }
        public ulong? MaximumWriteBytesPerSecond { get; set; }
    }

    /// <summary>
    /// A signed-in connection to a provider (a child of its ProviderInfo).
    /// </summary>
    public sealed class ProviderCredentialInfo : StorableBase
    {
        private bool _IsExpanded;

        public Guid CredentialUid { get; set; }
        public string Name { get; set; }
        public bool IsValid { get; set; }
        public string InvalidReason { get; set; }
        public DateTime ConnectedAtUtc { get; set; }
        public bool IsExpanded { get => _IsExpanded; set => Set(ref _IsExpanded, value); }
    }

    /// <summary>
    /// A drive stored on a provider, seen through one credential (a child of it).
    /// </summary>
    public sealed class ProviderCloudDriveInfo : StorableBase
    {
        public Guid CloudPartUid { get; set; }
        public string Name { get; set; }
        public ulong Size { get; set; }
        public uint BlockSize { get; set; }
        public ulong ChunkSize { get; set; }
        public uint? ChunkDuplicationCount { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsDestroyed { get; set; }
        public string ProviderMetadataText { get; set; }
        public ProviderMetadataBase.EncryptionTypes EncryptionType { get; set; }
        public ProviderMetadataBase.EncryptionAlgorithms EncryptionAlgorithm { get; set; }
        /// <summary>
        /// The computer the drive is attached to, or null when it is free.
        /// </summary>
        public AttachmentInfo Attachment { get; set; }
    }

    public sealed class AttachmentInfo
    {
        public string ComputerName { get; set; }
        public DateTime AttachedAt { get; set; }
    }

    /// <summary>
    /// How far a drive's volume can be shrunk (a child of the drive, and the result of a
    /// QueryShrinkSize task).
    /// </summary>
    public sealed class ShrinkSizeInfo : StorableBase
    {
        public ulong MaximumShrinkSize { get; set; }
        public bool AdviseManualVolumeResize { get; set; }
        public bool DynamicDiskCannotShrink { get; set; }
        public bool VolumeNotResizable { get; set; }
    }

    public sealed class UpdateCheckInfo : StorableBase
    {
        public enum Statuses
        {
            NotCheckedYet,
            BeingChecked,
            NotConnecting,
            NoUpdateAvailable,
            UpdateAvailable,
            LicenseError,
        }

        public DateTime? NextCheckTime { get; set; }
        public Statuses LastStatus { get; set; }
        public bool CloudUpdates { get; set; }
    }

    public sealed class LicenseBlob : StorableBase
    {
        public byte[] Value { get; set; }
    }

    public sealed class ActivationId : StorableBase
    {
        public Guid Value { get; set; }
        public bool IsFromCloud { get; set; }
    }

    public sealed class LifetimeStatistics : StorableBase
    {
        public long DrivesCreated { get; set; }
        public long DrivesFound { get; set; }
    }

    /// <summary>
    /// A drive's encryption key as the service holds it (a child of the drive).
    /// </summary>
    public sealed class KeyBlob : StorableBase
    {
        /// <summary>
        /// True when the key is saved so that the drive unlocks by itself.
        /// </summary>
        public bool ShouldPersist { get; set; }
    }

    /// <summary>
    /// The latest lines of the service's trace log.
    /// </summary>
    public sealed class TraceInfo : StorableBase
    {
        public sealed class TraceLine
        {
            /// <summary>
            /// Grows with every line.
            /// </summary>
            public long Id { get; set; }
            /// <summary>
            /// In store ticks (Store.TimestampFrequency per second).
            /// </summary>
            public long Timestamp { get; set; }
            public string Text { get; set; }
        }

        public TraceLine[] Lines { get; set; }
    }

    /// <summary>
    /// A folder or file on a provider, as Comm1.EnumerateFolders lists them.
    /// </summary>
    public sealed class FolderInfo
    {
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
    }

    /// <summary>
    /// The local cache of a drive (a child of the drive).
    /// </summary>
    public sealed class DiskStatisticsInfo : StorableBase
    {
        public ulong ReadMapAllocated { get; set; }
        public ulong WriteMapAllocated { get; set; }
        public ulong PrefetchedBytes { get; set; }
        public ulong PrefetchingBytes { get; set; }
        public ulong CachePinnedBytes { get; set; }
        public long PrefetchHits { get; set; }
        public long PrefetchAttempts { get; set; }
        public long ReadCompletes { get; set; }
        public long AttachedReadCompletes { get; set; }
        public long PrefetchReadCompletes { get; set; }
        public long AttachedPrefetchReadCompletes { get; set; }
    }

    /// <summary>
    /// What a drive's I/O manager has done (a child of the drive).
    /// </summary>
    public sealed class IoManagerStatisticsInfo : StorableBase
    {
        public ulong WrittenBytes { get; set; }
    }
}

namespace CloudDriveComm
{
    /// <summary>
    /// How much a tracing area of the service logs.
    /// </summary>
    public enum TracingLevels
    {
        Off,
        Error,
        Warning,
        Information,
        Verbose,
    }
}
