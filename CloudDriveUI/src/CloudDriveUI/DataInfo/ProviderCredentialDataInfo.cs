/*
 * Wraps one provider credential from the shared store for UI data binding, exposing its name,
 * connection text, a warning background, expansion state and the list of its cloud drives that are
 * not yet online. Each getter takes the store lock and checks that the credential is still in the
 * store before reading it, falling back to "?", transparent, null or false. The constructor
 * registers watches on ProviderCloudDriveInfo children and on CloudDriveInfo objects under the
 * name Drives. Create, LogOut and Refresh copy what they need from the item under the lock, start
 * a named task on the single CloudDrivesInfo object, then call Main.UpdateStore.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using App.Validation2;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI.DataInfo.Logic;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.UI;
using CoveUtil.DataInfo;
using CoveUtil.Extensions;
using CoveUtil.OmniStore;
using ProviderCatalog;

namespace CloudDriveUI.DataInfo
{
    public sealed class ProviderCredentialDataInfo : BaseSpecificItemDataInfo<ProviderCredentialInfo>
    {
        /// <summary>
        /// Drives returns this one collection on every call, updated in place by Synchronize rather
        /// than replaced, so bindings keep the same ObservableCollection instance.
        /// </summary>
        private ObservableCollection<ProviderCloudDriveDataInfo> DrivesValue = new ObservableCollection<ProviderCloudDriveDataInfo>();
        /// <summary>
        /// Set once by the constructor and handed to every ProviderCloudDriveDataInfo that Drives
        /// builds.
        /// </summary>
        private NewDriveDataInfo NewDriveValue;

        public string Name
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    return Store.IsInStore(Item) ? Item.Name : "?";
                }
            }
        }

        public string Description
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return "?";

                    var provider = Store.GetParent<ProviderInfo>(Item);
                    if (provider == null)
                        return "?";

                    // A null InvalidReason becomes empty, so the text then ends right after "Can't
                    // connect to Name. ".
                    if (!Item.IsValid)
                        return string.Format("Can't connect to {0}. {1}", provider.Name, Item.InvalidReason ?? "");
                    else
                        return string.Format("Connected to {0} on {1} at {2}.", provider.Name, Item.ConnectedAtUtc.ToLocalTime().ToShortDateString(), Item.ConnectedAtUtc.ToLocalTime().ToShortTimeString());
                }
            }
        }

        public Brush Background
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return Brushes.Transparent;
                    
                    // Only an invalid credential gets the light red fill (RGB 255, 194, 194);
                    // valid ones stay transparent.
                    if (!Item.IsValid)
                        return new SolidColorBrush(Color.FromRgb(255, 194, 194));
                    
                    return Brushes.Transparent;
                }
            }
        }

        public IEnumerable<ProviderCloudDriveDataInfo> Drives
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return null;

                    // Uids of online cloud drives. This query is deferred, so it is re-run for
                    // each Contains call below, all while the lock is still held.
                    var ExistingCloudParts = Store.GetObjects<CloudDriveInfo>().Where(D => D.IsOnline).Select(D => D.Uid);
                    // A provider cloud drive is hidden once its CloudPartUid matches an online
                    // drive. ToArray forces the whole query to run inside the lock, sorted by
                    // Name.
                    var Drives = Store.GetObjects<ProviderCloudDriveInfo>(Item)
                                      .Where(PCD => !ExistingCloudParts.Contains(PCD.CloudPartUid))
                                      .Select(PCD =>
                                      {
                                          return new ProviderCloudDriveDataInfo(PCD, NewDrive);
                                      }).OrderBy(D => D.Name).ToArray();

                    // Entries are matched by CloudPartUid text. An entry with no Item gets a fresh
                    // random Guid as its key, so it never matches any existing entry.
                    DrivesValue.Synchronize(Drives, false, D => D.Item != null ? D.Item.CloudPartUid.ToString() : Guid.NewGuid().ToString(), true);
                }

                // Returned after the lock is released. Null is returned only when the credential
                // has left the store.
                return DrivesValue;
            }
        }

        public NewDriveDataInfo NewDrive { get { return NewDriveValue; } }

        public bool IsExpanded
        {
            get
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return false;

                    return Item.IsExpanded;
                }
            }
            // The setter is silently ignored when the credential is no longer in the store.
            set
            {
                using (Store.UsingLockContext())
                {
                    if (!Store.IsInStore(Item))
                        return;

                    Item.IsExpanded = value;
                }
            }
        }

        /// <summary>
        /// Always binds to Main.Store rather than taking a store parameter.
        /// </summary>
        public ProviderCredentialDataInfo(ProviderCredentialInfo ProviderCredential, NewDriveDataInfo NewDrive)
            : base(Main.Store, ProviderCredential)
        {
            NewDriveValue = NewDrive;

            RegisterChildWatchType<ProviderCloudDriveInfo>("Drives");
            RegisterWatchType<CloudDriveInfo>("Drives");

            RegisterNoFilter("Drives");
        }

        /// <summary>
        /// Gathers the provider factory, provider and credential uid under the lock, then acts by
        /// visibility. Internal providers only get BringAttention. Invisible providers, or
        /// providers for which AttentionRequested is true, open a modal create dialog. Otherwise
        /// nothing happens. The dialog is shown outside the lock.
        /// </summary>
        public void Create()
        {
            var CreateState = new ProviderState();

            using (Store.UsingLockContext())
            {
                if (!Store.IsInStore(Item))
                    return;

                var Provider = Store.GetParent<ProviderInfo>(Item);
                var ProviderUid = Provider.ProviderUid;

                CreateState.CreateProvider = ProviderCatalog.ProviderFactory.CreateProvider(ProviderUid);
                CreateState.Provider = Provider;
                CreateState.ProviderSecretUid = Item.CredentialUid;
            }

            if (CreateState.Provider.Visibility == ProviderInfo.ProviderVisibility.Internal)
            {
                ProviderNotifier.BringAttention(CreateState.Provider);
            }
            else if (CreateState.Provider.Visibility == ProviderInfo.ProviderVisibility.Invisible || ProviderPermissions.AttentionRequested(CreateState.Provider))
            {
                var Create = new CreateWindow(new CloudDriveUI.DataInfo.Logic.CreateLogic(CreateState));
                // The owner is set only when the main window exists.
                if (CloudDriveUI.UI.MainWindow.Instance != null)
                    Create.Owner = CloudDriveUI.UI.MainWindow.Instance;
                Create.Title = My.Resources.ResourceUI.Create_CreateNewDrive;
                var Result = Create.ShowDialog();

                // ShowDialog returns a nullable bool. Only an explicit true continues; false or
                // null leaves the store untouched.
                if (Result.HasValue && Result.Value == true)
                {
                    using (Store.UsingLockContext())
                    {
                        // SingleOrDefault throws if more than one CloudDrivesInfo exists. When
                        // there is none, the method returns without starting a task.
                        var CloudParts = Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                        if (CloudParts == null)
                            return;

                        var CreateCloudPartState = Create.Logic.GetState();
                        // The task state comes from the dialog's logic, so it reflects whatever
                        // the user entered.
                        CloudParts.StartTask(Store, "CreateCloudPart", CreateCloudPartState.TaskState, false, CloudParts);
                    }

                    // Called after the lock is released.
                    Main.UpdateStore();
                }
            }
        }

        /// <summary>
        /// Copies the name and uid under one lock, then takes the lock again to start the LogOut
        /// task. If the credential is missing at the first step, no task is started. The task uses
        /// only the copied values, even if the item leaves the store between the two locks.
        /// </summary>
        public void LogOut()
        {
            Guid ProviderCredentialUid = Guid.Empty;
            string ProviderCredentialName = null;

            using (Store.UsingLockContext())
            {
                if (!Store.IsInStore(Item))
                    return;

                ProviderCredentialName = Item.Name;
                ProviderCredentialUid = Item.CredentialUid;
            }

            using (Store.UsingLockContext())
            {
                var CloudDrives = Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                if (CloudDrives == null)
                    return;

                var LogOutState = new LogOutTaskState()
                {
                    ProviderCredentialUid = ProviderCredentialUid,
                    CredentialName = ProviderCredentialName
                };
                CloudDrives.StartTask(Store, "LogOut", LogOutState, false, CloudDrives);
            }

            Main.UpdateStore();
        }

        /// <summary>
        /// All reads and the task start happen under a single lock. The method returns silently if
        /// the parent is not a ProviderInfo, because the as cast then yields null.
        /// </summary>
        public void Refresh()
        {
            var RefreshPC = new RefreshProviderCredentialTaskState();

            using (Store.UsingLockContext())
            {
                if (!Store.IsInStore(Item))
                    return;

                var provider = Store.GetParent(Item) as ProviderInfo;
                if (provider == null)
                    return;

                RefreshPC.ProviderName = provider.Name;
                RefreshPC.CredentialName = Item.Name;
                RefreshPC.CredentialUid = Item.CredentialUid;

                var CloudDrives = Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                if (CloudDrives == null)
                    return;

                CloudDrives.StartTask(Store, "RefreshProviderCredential", RefreshPC, false, CloudDrives);
            }

            Main.UpdateStore();
        }
    }
}
