// Stand-in for the cloud drive service (a host), run in-process behind CloudDriveComm.Comm1. It owns
// the service-side store of the objects the UI reads, hands out the changes since a version, takes
// the UI's edits and carries out the tasks the UI starts (TaskRunner, TaskActions). Nothing is
// mounted, uploaded or encrypted.
using System;
using System.Reflection;
using System.Threading;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.ProviderSecret;
using CloudDriveComm.Info.UserFeedback;
using CoveUtil.OmniStore;
using Newtonsoft.Json;

namespace CloudDriveServiceStandIn
{
    public sealed class Service
    {
        /// <summary>How long GetStoreChanges with forceWait waits for a change.</summary>
        private static readonly TimeSpan LongestWait = TimeSpan.FromSeconds(1);
        private static readonly JsonSerializerSettings CopySettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
        private static readonly object LocalLock = new object();
        private static Service _local;

        private readonly object _changed = new object();

        /// <summary>The service of this computer, the one a local connection reaches; created on first use.</summary>
        public static Service Local
        {
            get
            {
                lock (LocalLock)
                    return _local ?? (_local = new Service());
            }
            set
            {
                lock (LocalLock)
                    _local = value;
            }
        }

        public Store Store { get; }
        public TaskRunner Tasks { get; }
        public Tracing Tracing { get; }

        /// <summary>
        /// The version the service reports; the client needs a restart when its own differs. By
        /// default the version the stand-in was built with, the product's.
        /// </summary>
        public string Version { get; set; } = typeof(Service).Assembly.GetName().Version.ToString();

        /// <summary>When the service started (local time).</summary>
        public DateTime StartedAt { get; } = DateTime.Now;

        /// <summary>The service is ready once it has built its store, which it does as it starts.</summary>
        public Comm.ServiceStates State
        {
            get { return Comm.ServiceStates.Ready; }
        }

        /// <summary>The culture chosen for the service's texts; empty when none is chosen.</summary>
        public string CultureOverride
        {
            get { return ""; }
        }

        public bool BootTimeLoggingRegistered { get; private set; }

        /// <summary>
        /// Starts with the options, the computer's own disks, the computer's activation id, an
        /// update-check record not checked yet, the drive list root (with its tasks) and one
        /// ProviderInfo per provider GUID, of which one per provider name is shown.
        /// </summary>
        public Service()
        {
            Store = Store.Create(false, false, null, false, null, false, true);
            Tracing = new Tracing(Store);
            Store.ItemChangedWeak += Store_ItemChangedWeak;
            Tasks = new TaskRunner(this);

            Store.Add(new Options());
            Store.Add(new GlobalInfo());
            LocalDisks.Add(Store);
            Store.Add(new ActivationId { Value = Guid.NewGuid() });
            Store.Add(new UpdateCheckInfo());
            var drives = new CloudDrivesInfo();
            Store.Add(drives);
            Tasks.AddTaskInstances(drives, TaskActions.RootTaskNames);
            foreach (var provider in Providers.All)
                Store.Add(new ProviderInfo { ProviderUid = provider.Key, Name = provider.Value, Visibility = Providers.IsShown(provider) ? ProviderInfo.ProviderVisibility.Default : ProviderInfo.ProviderVisibility.Invisible });
        }

        private void Store_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
        {
            lock (_changed)
                Monitor.PulseAll(_changed);
        }

        /// <summary>
        /// The changes after sinceVersion. With forceWait, when there are none yet, waits a while
        /// for one.
        /// </summary>
        public Store.StoreChanges GetStoreChanges(long sinceVersion, bool forceWait)
        {
            if (forceWait)
            {
                DateTime until = DateTime.UtcNow + LongestWait;
                lock (_changed)
                {
                    TimeSpan left;
                    while (Store.CurrentVersion <= sinceVersion && (left = until - DateTime.UtcNow) > TimeSpan.Zero)
                        Monitor.Wait(_changed, left);
                }
            }
            return Store.GetChanges(sinceVersion);
        }

        public void UpdateObject(Guid objectId, IStorable item)
        {
            Tracing.Write(Tracing.StoreArea, TracingLevels.Information, "Update " + item.GetType().Name + " " + objectId);
            Store.Update(objectId, item);
        }

        public void DeleteObject(Guid objectId)
        {
            Tracing.Write(Tracing.StoreArea, TracingLevels.Information, "Delete " + objectId);
            Store.Delete(objectId);
        }

        /// <summary>Adds the object under the object with parentId (Guid.Empty: at the top) and returns its id.</summary>
        public Guid AddObject(IStorable item, Guid parentId)
        {
            Tracing.Write(Tracing.StoreArea, TracingLevels.Information, "Add " + item.GetType().Name);
            using (Store.UsingLockContext())
            {
                IStorable parent = null;
                if (parentId != Guid.Empty && (parent = Store.GetObjectById(parentId)) == null)
                    throw new ArgumentException("No object with this id is in the store.", "parentId");
                return Store.Add(item, parent);
            }
        }

        public void SetOptions(Options options)
        {
            Tracing.Write(Tracing.StoreArea, TracingLevels.Information, "Set options");
            using (Store.UsingLockContext())
            {
                var current = Store.GetFirstObject<Options>();
                bool checkForced = options.ForceUpdateCheckCount != current.ForceUpdateCheckCount;
                Store.Update(Store.GetObjectId(current), options);
                if (checkForced)
                    CheckForUpdates();
            }
        }

        /// <summary>An update check; no update server answers the stand-in, so it ends as not connecting.</summary>
        private void CheckForUpdates()
        {
            var check = Store.GetFirstObject<UpdateCheckInfo>();
            check.LastStatus = UpdateCheckInfo.Statuses.NotConnecting;
            Store.Save(check);
        }

        /// <summary>
        /// Sets the options of the drive with this Uid, or with Guid.Empty the defaults of drives
        /// without their own (kept under GlobalInfo).
        /// </summary>
        public void SetDiskOptions(Guid cloudDriveUid, CloudDriveOptions options)
        {
            Tracing.Write(Tracing.StoreArea, TracingLevels.Information, "Set disk options " + cloudDriveUid);
            using (Store.UsingLockContext())
            {
                IStorable parent;
                CloudDriveOptions target;
                if (cloudDriveUid == Guid.Empty)
                {
                    parent = Store.GetFirstObject<GlobalInfo>();
                    target = Store.GetFirstObject<CloudDriveGlobalOptions>(parent);
                    if (target == null)
                        Store.Add(target = new CloudDriveGlobalOptions(), parent);
                }
                else
                {
                    parent = TaskActions.FindDrive(Store, cloudDriveUid);
                    target = Store.GetFirstObject<CloudDriveOptions>(parent);
                    if (target == null)
                        Store.Add(target = new CloudDriveOptions(), parent);
                }
                JsonConvert.PopulateObject(JsonConvert.SerializeObject(options), target, CopySettings);
                Store.Save(target);
            }
        }

        public void SetLicenseBlob(byte[] licenseBlob)
        {
            using (Store.UsingLockContext())
            {
                var blob = Store.GetFirstObject<LicenseBlob>();
                if (blob == null)
                    Store.Add(blob = new LicenseBlob());
                blob.Value = licenseBlob;
                Store.Save(blob);
            }
        }

        public void SetActivationId(Guid activationId, bool isFromCloud)
        {
            using (Store.UsingLockContext())
            {
                var id = Store.GetFirstObject<ActivationId>();
                if (id == null)
                    Store.Add(id = new ActivationId());
                id.Value = activationId;
                id.IsFromCloud = isFromCloud;
                Store.Save(id);
            }
        }

        /// <summary>
        /// Starts every drive as after an unsafe shutdown: each is marked so and gets a notice.
        /// </summary>
        public void ForceUnsafeStart()
        {
            using (Store.UsingLockContext())
            {
                foreach (var drive in Store.GetObjects<CloudDriveInfo>())
                {
                    drive.UnsafeStart = true;
                    Store.Save(drive);
                    Store.Add(new UnsafeStartInfo { Timestamp = DateTime.UtcNow, CloudDriveUid = drive.Uid, UnsafeStart = true });
                }
            }
        }

        /// <summary>Boot-time logging starts with the next boot of the computer.</summary>
        public void RegisterBootTimeLogging()
        {
            BootTimeLoggingRegistered = true;
        }

        public void Reboot(bool forceCloseApplications)
        {
            throw new NotSupportedException("The service stand-in does not restart the computer.");
        }

        /// <summary>Lists a folder of the storage the secret signs in to; the stand-in reaches FTP servers only.</summary>
        public Comm1.EnumerateFoldersResult EnumerateFolders(Guid providerUid, string providerSecretText, string path)
        {
            var secret = ProviderSecretBase.Deserialize(providerSecretText) as FtpProviderSecret
                ?? throw new NotSupportedException("The service stand-in lists the folders of FTP servers only, so it can't list \"" + path + "\".");
            return FtpFolders.Enumerate(secret, path);
        }
    }
}
