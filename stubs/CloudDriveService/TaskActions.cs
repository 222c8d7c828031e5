// Stand-in for the cloud drive service (a host): what each task does to the service's store, by
// the task's name and its task state. A task that can't be carried out throws, and its run fails
// with that message. Nothing is mounted, uploaded or encrypted: a drive is its records in the store.
// An encrypted drive's key is checked against a hash of the key it was created with.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Performance;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info.TaskStates;
using CloudDriveComm.Info.UserFeedback;
using CoveNative.Com;
using CoveUtil.OmniStore;

namespace CloudDriveServiceStandIn
{
    internal sealed class TaskActions
    {
        /// <summary>The tasks started on the drive list root (CloudDrivesInfo).</summary>
        public static readonly string[] RootTaskNames =
        {
            "Connect", "LogOut", "RefreshProviderCredential", "CreateCloudPart", "DeleteCloudDrive",
            "Unmount", "Destroy", "Unlock", "RetryMount", "ReauthorizeMount",
        };

        /// <summary>The tasks started on a drive (CloudDriveInfo).</summary>
        public static readonly string[] DriveTaskNames =
        {
            "Resize", "SetCacheSize", "ClearCache", "Cleanup", "SetReadOnly", "ModifyDrive",
            "SetDuplication", "Remount", "QueryShrinkSize", "Reauthorize",
        };

        /// <summary>Tasks that other tasks may start beside on the same object.</summary>
        public static readonly string[] BackgroundTaskNames = { "Cleanup" };

        /// <summary>Tasks whose success leaves no notice.</summary>
        public static readonly string[] QuietTaskNames = { "RefreshProviderCredential" };

        private readonly Service _service;
        private readonly DriveDisks _disks;

        /// <summary>The file system each drive stored on a provider was formatted with when it was created.</summary>
        private readonly Dictionary<Guid, CreateCloudPartTaskState.FileSystems> _formatted = new Dictionary<Guid, CreateCloudPartTaskState.FileSystems>();

        /// <summary>The check value (a hash, not the key) of the key each encrypted drive stored on a provider was created with.</summary>
        private readonly Dictionary<Guid, byte[]> _keyChecks = new Dictionary<Guid, byte[]>();

        /// <summary>The windows, in seconds, of the bandwidth records each drive keeps of each kind.</summary>
        private static readonly int[] BandwidthWindows = { 2, 10, 30 };

        public TaskActions(Service service)
        {
            _service = service;
            _disks = new DriveDisks(service.Store);
        }

        private Store Store
        {
            get { return _service.Store; }
        }

        public void Run(string taskName, IStorable owner, object state)
        {
            switch (taskName)
            {
                case "Connect": Connect((ConnectTaskState)state); break;
                case "LogOut": LogOut((LogOutTaskState)state); break;
                case "RefreshProviderCredential": RefreshProviderCredential((RefreshProviderCredentialTaskState)state); break;
                case "CreateCloudPart": CreateCloudPart((CreateCloudPartTaskState)state); break;
                case "DeleteCloudDrive": DeleteCloudDrive((DeleteCloudDriveTaskState)state); break;
                case "Unmount": Unmount((UnmountTaskState)state); break;
                case "Destroy": Destroy((DestroyTaskState)state); break;
                case "Unlock": Unlock((UnlockTaskState)state); break;
                case "RetryMount": RetryMount((RetryMountTaskState)state); break;
                case "ReauthorizeMount": Reauthorize(FindDrive(Store, ((ReauthorizeMountTaskState)state).CloudDriveUid), ((ReauthorizeMountTaskState)state).ProviderSecretText); break;
                case "Resize": Resize((CloudDriveInfo)owner, (ResizeTaskState)state); break;
                case "SetCacheSize": SetCacheSize((CloudDriveInfo)owner, (SetCacheSizeTaskState)state); break;
                case "ClearCache": ClearCache((CloudDriveInfo)owner, (ClearCacheTaskState)state); break;
                case "Cleanup": Cleanup((CloudDriveInfo)owner); break;
                case "SetReadOnly": SetReadOnly((CloudDriveInfo)owner, (SetReadOnlyTaskState)state); break;
                case "ModifyDrive": ModifyDrive((CloudDriveInfo)owner, (ModifyDriveTaskState)state); break;
                case "SetDuplication": SetDuplication((CloudDriveInfo)owner, (SetDuplicationTaskState)state); break;
                case "Remount": Remount((CloudDriveInfo)owner); break;
                case "QueryShrinkSize": QueryShrinkSize((CloudDriveInfo)owner, (QueryShrinkSizeTaskState)state); break;
                case "Reauthorize": Reauthorize((CloudDriveInfo)owner, ((ReauthorizeTaskState)state).ProviderSecretText); break;
                default: throw new NotSupportedException("The service has no task \"" + taskName + "\".");
            }
        }

        #region Lookups

        public static CloudDriveInfo FindDrive(Store store, Guid uid)
        {
            return store.GetObjects<CloudDriveInfo>().FirstOrDefault(d => d.Uid == uid)
                ?? throw new InvalidOperationException("The drive is not on this computer.");
        }

        private ProviderCredentialInfo FindCredential(Guid credentialUid)
        {
            return Store.GetObjects<ProviderCredentialInfo>().FirstOrDefault(c => c.CredentialUid == credentialUid)
                ?? throw new InvalidOperationException("The provider connection is not known.");
        }

        /// <summary>The drive stored on a provider under this uid, or null.</summary>
        private ProviderCloudDriveInfo FindStoredDrive(Guid cloudPartUid)
        {
            return Store.GetObjects<ProviderCloudDriveInfo>().FirstOrDefault(d => d.CloudPartUid == cloudPartUid);
        }

        private void Save(IStorable item)
        {
            if (item != null)
                Store.Save(item);
        }

        #endregion

        #region Provider connections

        /// <summary>A connection (ProviderCredentialInfo) appears under its provider.</summary>
        private void Connect(ConnectTaskState state)
        {
            var provider = Store.GetObjects<ProviderInfo>().FirstOrDefault(p => p.ProviderUid == state.ProviderUid)
                ?? throw new InvalidOperationException("The provider is not known.");
            var secret = ProviderSecretBase.Deserialize(state.ProviderSecretText);
            Store.Add(new ProviderCredentialInfo
            {
                CredentialUid = Guid.NewGuid(),
                Name = state.SecretName ?? secret.ConnectionName ?? secret.UserName,
                IsValid = true,
                ConnectedAtUtc = DateTime.UtcNow,
            }, provider);
        }

        /// <summary>The connection goes, with the drives listed under it.</summary>
        private void LogOut(LogOutTaskState state)
        {
            Store.Delete(Store.GetObjectId(FindCredential(state.ProviderCredentialUid)));
        }

        private void RefreshProviderCredential(RefreshProviderCredentialTaskState state)
        {
            var credential = FindCredential(state.CredentialUid);
            credential.IsValid = true;
            credential.InvalidReason = null;
            Store.Save(credential);
        }

        #endregion

        #region Drives on this computer

        /// <summary>
        /// Creates a drive on the provider, or attaches one stored there, and adds it to this
        /// computer with its options, statistics and tasks. An attached encrypted drive waits for
        /// its key (Unlock); any other drive is mounted.
        /// </summary>
        private void CreateCloudPart(CreateCloudPartTaskState state)
        {
            var credential = FindCredential(state.ProviderSecretUid);
            if (Store.GetParent<ProviderInfo>(credential)?.ProviderUid != state.ProviderUid)
                throw new InvalidOperationException("The provider connection belongs to another provider.");
            if (Store.GetObjects<CloudDriveInfo>().Any(d => d.Uid == state.CloudPartUid))
                throw new InvalidOperationException("The drive is already on this computer.");

            var chosen = ProviderMetadataBase.Deserialize(state.ProviderMetadataText);
            var stored = Store.GetObjects<ProviderCloudDriveInfo>(credential).FirstOrDefault(d => d.CloudPartUid == state.CloudPartUid);
            bool attach = stored != null;
            if (attach)
            {
                if (stored.IsDestroyed)
                    throw new InvalidOperationException("The drive is destroyed.");
                if (stored.Attachment != null && !state.ForceAttach)
                    throw new InvalidOperationException("The drive is attached to " + stored.Attachment.ComputerName + ".");
            }
            else
            {
                stored = new ProviderCloudDriveInfo
                {
                    CloudPartUid = state.CloudPartUid,
                    Name = chosen.Name,
                    Size = chosen.Size,
                    BlockSize = chosen.BlockSize,
                    ChunkSize = chosen.ChunkSize,
                    ChunkDuplicationCount = chosen.ChunkDuplicationCount,
                    IsReadOnly = chosen.IsReadOnly,
                    ProviderMetadataText = state.ProviderMetadataText,
                    EncryptionType = chosen.EncryptionType,
                    EncryptionAlgorithm = chosen.EncryptionAlgorithm,
                };
                Store.Add(stored, credential);
                if (state.FormatDrive)
                    _formatted[state.CloudPartUid] = state.FileSystem;
                if (state.EncryptionKey != null)
                    _keyChecks[state.CloudPartUid] = KeyCheck(state.EncryptionKey);
            }
            stored.Attachment = new AttachmentInfo { ComputerName = Environment.MachineName, AttachedAt = DateTime.UtcNow };
            Store.Save(stored);

            var layout = ProviderMetadataBase.Deserialize(stored.ProviderMetadataText);
            bool encrypted = layout.EncryptionType == ProviderMetadataBase.EncryptionTypes.Key || layout.EncryptionType == ProviderMetadataBase.EncryptionTypes.Passphrase;
            bool locked = attach && encrypted;
            var drive = new CloudDriveInfo
            {
                Uid = state.CloudPartUid,
                Name = string.IsNullOrEmpty(chosen.Name) ? stored.Name : chosen.Name,
                IsOnline = true,
                IsReadOnly = state.IsReadOnly ?? stored.IsReadOnly,
                ProviderUid = state.ProviderUid,
                CredentialName = credential.Name,
                Size = stored.Size,
                BlockSize = stored.BlockSize,
                ChunkSize = stored.ChunkSize,
                ChunkCacheSizeHint = chosen.ChunkCacheSizeHint,
                ChunkDuplicationCount = stored.ChunkDuplicationCount ?? 0,
                CacheSize = state.CacheSize,
                WriteCacheFixed = state.WriteCacheFixed,
                WriteMapMaximumSize = state.WriteMapMaximumSize,
                CloudPartPath = (state.CloudPartParentPath ?? "").TrimEnd('\\') + @"\CloudPart-" + state.CloudPartUid,
                FirstSeenTime = DateTime.UtcNow,
                CreatedTimeUtc = attach ? (DateTime?)null : DateTime.UtcNow,
                CreatedCloudDriveVersion = attach ? null : _service.Version,
                MountState = locked ? CloudDriveInfo.MountStates.NotMounted : CloudDriveInfo.MountStates.Created,
                UnmountableReason = locked ? CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey : CloudDriveInfo.UnmountableReasons.None,
                EncryptionType = layout.EncryptionType,
                EncryptionAlgorithm = layout.EncryptionAlgorithm,
                KeyType = layout.KeyType,
                ChecksumAlgorithm = layout.ChecksumAlgorithm,
            };
            Store.Add(drive, Store.GetFirstObject<CloudDrivesInfo>());
            _service.Tasks.AddTaskInstances(drive, DriveTaskNames);
            Store.Add(new CloudDriveOptions(), drive);
            Store.Add(new DiskStatisticsInfo(), drive);
            Store.Add(new IoManagerStatisticsInfo(), drive);
            foreach (BandwidthInfo.BandwidthTypes type in Enum.GetValues(typeof(BandwidthInfo.BandwidthTypes)))
                foreach (int seconds in BandwidthWindows)
                    Store.Add(new BandwidthInfo { BandwidthType = type, Duration = TimeSpan.FromSeconds(seconds) }, drive);
            if (encrypted && !locked)
                Store.Add(new KeyBlob { ShouldPersist = state.SaveEncryptionKey }, drive);
            if (!locked)
                Mount(drive);

            var statistics = Store.GetFirstObject<LifetimeStatistics>();
            if (statistics == null)
                Store.Add(statistics = new LifetimeStatistics());
            if (attach)
                statistics.DrivesFound++;
            else
                statistics.DrivesCreated++;
            Store.Save(statistics);
        }

        /// <summary>The drive's disk (and volume, if it was formatted) is listed and the drive shows as mounted.</summary>
        private void Mount(CloudDriveInfo drive)
        {
            drive.MountState = CloudDriveInfo.MountStates.Mounted;
            drive.UnmountableReason = CloudDriveInfo.UnmountableReasons.None;
            drive.UnmountableError = null;
            drive.LastMountedAt = DateTime.UtcNow;
            Store.Save(drive);
            if (drive.StorageDeviceNumber == null)
            {
                CreateCloudPartTaskState.FileSystems fileSystem;
                _disks.Add(drive, !_formatted.TryGetValue(drive.Uid, out fileSystem) ? (VdsCom.VDS_FILE_SYSTEM_TYPE?)null
                    : fileSystem == CreateCloudPartTaskState.FileSystems.ReFS ? VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_REFS : VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS);
            }
        }

        /// <summary>The drive leaves this computer, with its disk; on the provider it is no longer attached.</summary>
        private void RemoveDrive(CloudDriveInfo drive)
        {
            _disks.Remove(drive);
            Store.Delete(Store.GetObjectId(drive));
        }

        private void Unmount(UnmountTaskState state)
        {
            RemoveDrive(FindDrive(Store, state.CloudPartUid));
            var stored = FindStoredDrive(state.CloudPartUid);
            if (stored != null)
                stored.Attachment = null;
            Save(stored);
        }

        /// <summary>The drive leaves this computer; on the provider it stays listed as destroyed.</summary>
        private void Destroy(DestroyTaskState state)
        {
            RemoveDrive(FindDrive(Store, state.CloudPartUid));
            var stored = FindStoredDrive(state.CloudPartUid);
            if (stored != null)
            {
                stored.IsDestroyed = true;
                stored.Attachment = null;
            }
            Save(stored);
        }

        /// <summary>A drive stored on the provider, and not on this computer, is deleted from it.</summary>
        private void DeleteCloudDrive(DeleteCloudDriveTaskState state)
        {
            var stored = Store.GetObjects<ProviderCloudDriveInfo>(FindCredential(state.ProviderSecretUid)).FirstOrDefault(d => d.CloudPartUid == state.CloudPartUid)
                ?? throw new InvalidOperationException("The drive is not stored on this provider connection.");
            if (Store.GetObjects<CloudDriveInfo>().Any(d => d.Uid == state.CloudPartUid))
                throw new InvalidOperationException("The drive is attached to this computer. Detach it first.");
            Store.Delete(Store.GetObjectId(stored));
            _formatted.Remove(state.CloudPartUid);
            _keyChecks.Remove(state.CloudPartUid);
        }

        /// <summary>
        /// A drive waiting for its key is mounted and its key kept as asked. The key, or the one
        /// derived from the passphrase with the salt and iterations of the drive's metadata, must
        /// be the one the drive was created with; another leaves the drive not mounted, with the
        /// wrong key as the reason.
        /// </summary>
        private void Unlock(UnlockTaskState state)
        {
            var drive = FindDrive(Store, state.CloudDriveUid);
            if (drive.UnmountableReason != CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey && drive.UnmountableReason != CloudDriveInfo.UnmountableReasons.WrongEncryptionKey)
                throw new InvalidOperationException("The drive is not locked.");
            if ((state.Key == null || state.Key.Length == 0) && string.IsNullOrEmpty(state.Passphrase))
                throw new InvalidOperationException("No key or passphrase was given.");
            byte[] key = state.Key, check;
            if (key == null || key.Length == 0)
            {
                var layout = ProviderMetadataBase.Deserialize(FindStoredDrive(drive.Uid).ProviderMetadataText);
                using (var kdf = new Rfc2898DeriveBytes(state.Passphrase, layout.EncryptionPhraseSalt, layout.EncryptionPhraseIterations))
                    key = kdf.GetBytes(32);
            }
            if (!_keyChecks.TryGetValue(drive.Uid, out check) || !check.SequenceEqual(KeyCheck(key)))
            {
                drive.UnmountableReason = CloudDriveInfo.UnmountableReasons.WrongEncryptionKey;
                Store.Save(drive);
                throw new InvalidOperationException("The encryption key is not the drive's.");
            }
            var keyBlob = Store.GetFirstObject<KeyBlob>(drive);
            if (keyBlob == null)
                Store.Add(keyBlob = new KeyBlob(), drive);
            keyBlob.ShouldPersist = state.SaveEncryptionKey;
            Store.Save(keyBlob);
            Mount(drive);
        }

        private static byte[] KeyCheck(byte[] key)
        {
            using (var sha = SHA256.Create())
                return sha.ComputeHash(key);
        }

        private void RetryMount(RetryMountTaskState state)
        {
            var drive = FindDrive(Store, state.CloudDriveUid);
            switch (drive.UnmountableReason)
            {
                case CloudDriveInfo.UnmountableReasons.NeedsEncryptionKey:
                case CloudDriveInfo.UnmountableReasons.WrongEncryptionKey:
                    throw new InvalidOperationException("The drive needs its encryption key.");
                case CloudDriveInfo.UnmountableReasons.Unauthorized:
                    throw new InvalidOperationException("The drive's provider connection needs to be reauthorized.");
            }
            Mount(drive);
        }

        /// <summary>
        /// The drive takes the new sign-in: it shows under the new connection name, a drive that was
        /// unauthorized is mounted, and its not-authorized notices go.
        /// </summary>
        private void Reauthorize(CloudDriveInfo drive, string providerSecretText)
        {
            var secret = ProviderSecretBase.Deserialize(providerSecretText);
            drive.CredentialName = secret.ConnectionName ?? secret.UserName ?? drive.CredentialName;
            Store.Save(drive);
            if (drive.UnmountableReason == CloudDriveInfo.UnmountableReasons.Unauthorized)
                Mount(drive);
            foreach (var notice in Store.GetObjects<NotAuthorizedInfo>().Where(n => n.CloudDriveUid == drive.Uid).ToList())
                Store.Delete(Store.GetObjectId(notice));
        }

        #endregion

        #region One drive

        private void Resize(CloudDriveInfo drive, ResizeTaskState state)
        {
            drive.Size = state.NewSize;
            drive.CacheSize = state.NewCacheSize;
            drive.WriteCacheFixed = state.WriteCacheFixed;
            drive.WriteMapMaximumSize = state.WriteMapMaximumSize;
            Store.Save(drive);
            _disks.Resize(drive);
            var stored = FindStoredDrive(drive.Uid);
            if (stored != null)
                stored.Size = state.NewSize;
            Save(stored);
        }

        private void SetCacheSize(CloudDriveInfo drive, SetCacheSizeTaskState state)
        {
            drive.CacheSize = state.NewCacheSize;
            drive.WriteCacheFixed = state.WriteCacheFixed;
            drive.WriteMapMaximumSize = state.WriteMapMaximumSize;
            Store.Save(drive);
        }

        /// <summary>The read cache empties; data waiting for upload stays, pinned data stays unless unpinned.</summary>
        private void ClearCache(CloudDriveInfo drive, ClearCacheTaskState state)
        {
            var statistics = Store.GetFirstObject<DiskStatisticsInfo>(drive);
            if (statistics == null)
                return;
            statistics.ReadMapAllocated = 0;
            statistics.PrefetchedBytes = 0;
            if (state.UnpinMetadata)
                statistics.CachePinnedBytes = 0;
            Store.Save(statistics);
        }

        private void Cleanup(CloudDriveInfo drive)
        {
            drive.NeedsCleanup = false;
            Store.Save(drive);
            foreach (var notice in Store.GetObjects<NeedsCleanupInfo>().Where(n => n.CloudDriveUid == drive.Uid).ToList())
                Store.Delete(Store.GetObjectId(notice));
        }

        private void SetReadOnly(CloudDriveInfo drive, SetReadOnlyTaskState state)
        {
            drive.IsReadOnly = state.IsReadOnly;
            Store.Save(drive);
            var stored = FindStoredDrive(drive.Uid);
            if (stored != null)
                stored.IsReadOnly = state.IsReadOnly;
            Save(stored);
        }

        /// <summary>Gives the drive's volume a drive letter, or takes its drive letters away.</summary>
        private void ModifyDrive(CloudDriveInfo drive, ModifyDriveTaskState state)
        {
            if (state.ModifyDriveAction == ModifyDriveTaskState.ModifyDriveActions.AssignDriveLetter)
                state.ResultText = "The drive letter " + _disks.AssignLetter(drive) + " is assigned.";
            else
                _disks.RemoveLetters(drive);
        }

        private void SetDuplication(CloudDriveInfo drive, SetDuplicationTaskState state)
        {
            drive.ChunkDuplicationCount = state.DuplicationCount;
            drive.PinnedChunkDuplication = state.PinnedDataDuplication;
            Store.Save(drive);
            var stored = FindStoredDrive(drive.Uid);
            if (stored != null)
                stored.ChunkDuplicationCount = state.DuplicationCount;
            Save(stored);
        }

        /// <summary>A drive whose provider was missing is connected to its provider again.</summary>
        private void Remount(CloudDriveInfo drive)
        {
            drive.IsNoProvider = false;
            Store.Save(drive);
        }

        /// <summary>
        /// Nothing is written to a drive, so its volume could give up all of its size. The answer is
        /// the drive's ShrinkSizeInfo child and the task state's result.
        /// </summary>
        private void QueryShrinkSize(CloudDriveInfo drive, QueryShrinkSizeTaskState state)
        {
            var shrinkSize = Store.GetFirstObject<ShrinkSizeInfo>(drive);
            if (shrinkSize == null)
                Store.Add(shrinkSize = new ShrinkSizeInfo(), drive);
            shrinkSize.MaximumShrinkSize = drive.Size;
            Store.Save(shrinkSize);
            state.ResultMinimumSize = new ShrinkSizeInfo { MaximumShrinkSize = shrinkSize.MaximumShrinkSize };
        }

        #endregion
    }
}
