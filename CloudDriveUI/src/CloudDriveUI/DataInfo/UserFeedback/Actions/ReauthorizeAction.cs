/*
 * Lets the user sign in to a drive's storage provider again and submits the new credentials as a
 * Reauthorize task. Under the store lock it gathers the drive, its display name, its provider and
 * a task target. Outside the lock it builds a login provider and shows the login dialog modally.
 * Only when the dialog is confirmed is the serialized secret packed into a ReauthorizeTaskState
 * and run asynchronously against the target, after which the store is refreshed. The enabled state
 * follows the drive's TaskRunIsEnabled and is kept current by forwarding the task watcher's change
 * events.
 */
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI.UI;
using CoveUtil;
using CoveUtil.OmniStore;
using System;
using System.ComponentModel;
using System.Linq;
using CloudDriveUI.UI.Providers.Login;
using System.Windows;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions {
    internal sealed class ReauthorizeAction : ActionBase {
        Guid CloudDriveUid;

        public override bool IsEnabled {
            get { return this._CloudDriveTasks.TaskRunIsEnabled; }
        }

        public override string ActionName {
            get { return "Reauthorize..."; }
        }

        /// <summary>
        /// Declared async void, so the caller regains control at the first await. Failures from the
        /// task run are therefore shown to the user here, since no caller can observe them.
        /// </summary>
        public async override void PerformAction() {
            // Get the Cloud Drive Info and Provider Info
            CloudDriveInfo CloudDriveInfo;
            string name;
            ProviderInfo ProviderInfo;
            TaskExtensions.TaskTarget<CloudDriveInfo> Target;
            using (Main.Store.UsingLockContext()) {
                CloudDriveInfo = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == this.CloudDriveUid);
                if (CloudDriveInfo == null) return;
                // The name and provider are read while the lock is held, so the values used after
                // the dialog are snapshots taken before the user signs in.
                name = CloudDriveInfo.GetName(Main.Store);
                ProviderInfo = Main.Store.GetObjects<ProviderInfo>().SingleOrDefault(P => P.ProviderUid == CloudDriveInfo.ProviderUid);
                // A missing drive or a missing provider ends the action silently.
                if (ProviderInfo == null) return;
                // The task target lists just this drive object as its storable.
                Target = TaskExtensions.CreateTaskTarget(CloudDriveInfo, Main.Store, new IStorable[] { CloudDriveInfo });
            }

            // Call on the UI to get a new ProviderSecret
            LoginProviderBase LoginProvider = LoginProviderFactory.LoginProviderFactory2.CreateProvider(ProviderInfo);
            // If no login provider is produced for this provider, no dialog is shown and no task
            // is run.
            if (LoginProvider == null) return;
            var Dialog = new CloudDriveUI.UI.Login(CloudDriveInfo, LoginProvider, true);
            Dialog.Title = String.Format(My.Resources.ResourceUI.Login_ConnectTo, ProviderInfo.Name);
            // Set the owner
            if (CloudDriveUI.UI.MainWindow.Instance != null) {
                Dialog.Owner = CloudDriveUI.UI.MainWindow.Instance;
            }
            // Anything other than true, whether null or false, ends the action without running a
            // task.
            bool? Result = Dialog.ShowDialog();
            if (Result == null) return;
            if (Result == false) return;

            // Reauthorize
            ReauthorizeTaskState ts = new ReauthorizeTaskState() {
                ProviderSecretText = Dialog.LoginResult.Secret.Serialize(),
                DriveName = name,
                ProviderName = ProviderInfo.Name
            };
            try {
                // The task is named "Reauthorize" and carries the new secret as serialized text,
                // along with the drive and provider names for display.
                await TaskExtensions.RunTaskAsync(Target, Main.Store, "Reauthorize", ts);
            } catch (Exception ex) {
                MessageDialogs.ShowError(String.Format(My.Resources.ResourceUI.Login_ErrorConnectingTo, LoginProvider.Provider.Name), ex);
            }
            // The store is refreshed whether the task succeeded or threw.
            Main.UpdateStore();
        }

        private CloudDriveTasksDataInfo _CloudDriveTasks {
            get {
                return this.__CloudDriveTasks;
            }
            set {
                // Uses the same detach-then-attach pattern as the other actions. Equal delegates
                // let a replaced watcher be unsubscribed.
                PropertyChangedEventHandler eventHandler = new PropertyChangedEventHandler(_CloudDriveTasks_PropertyChanged);
                if (this.__CloudDriveTasks != null) {
                    this.__CloudDriveTasks.PropertyChanged -= eventHandler;
                }
                this.__CloudDriveTasks = value;
                if (this.__CloudDriveTasks != null) {
                    this.__CloudDriveTasks.PropertyChanged += eventHandler;
                }
            }
        }
        private CloudDriveTasksDataInfo __CloudDriveTasks;

        public ReauthorizeAction(Guid CloudDriveUid) {
            this.CloudDriveUid = CloudDriveUid;
            this._CloudDriveTasks = new CloudDriveTasksDataInfo(this.CloudDriveUid);
        }

        private void _CloudDriveTasks_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Any watcher change is forwarded with an empty name, so IsEnabled is treated as
            // changed.
            this.OnChanged("");
        }
    }
}
