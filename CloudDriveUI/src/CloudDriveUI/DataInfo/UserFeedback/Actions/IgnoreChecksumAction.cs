/*
 * Offers an action that turns on the Options flag for ignoring chunk verification errors, a
 * setting not tied to any one drive. The action is enabled while the task data resolves the
 * watched drive. Performing it reads the first Options object from the store under the lock, sets
 * IoManagerIgnoreChecksum and pushes the options through a new Comm1 connection. It then tells the
 * user how to undo the change.
 */
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveDialogs;
using CloudDriveUI.My;
using CoveUtil;
using CoveUtil.OmniStore;
using System;
using System.ComponentModel;
using System.Linq;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions {
    internal sealed class IgnoreChecksumAction : ActionBase {
        Guid CloudDriveUid;

        public override bool IsEnabled {
            // Unlike the cleanup and reauthorize actions, this does not consult TaskRunIsEnabled,
            // only whether a drive was resolved for the Uid.
            get { return this._CloudDriveTasks.CloudDrive != null; }
        }

        public override string ActionName {
            get { return "Ignore chunk verification..."; }
        }

        private CloudDriveTasksDataInfo _CloudDriveTasks {
            get {
                return this.__CloudDriveTasks;
            }
            set {
                // Uses the same detach-then-attach pattern as the other actions, so a replaced
                // watcher stops forwarding its changes.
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

        public IgnoreChecksumAction(Guid CloudDriveUid) {
            this.CloudDriveUid = CloudDriveUid;
            this._CloudDriveTasks = new CloudDriveTasksDataInfo(this.CloudDriveUid);
        }

        private void _CloudDriveTasks_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Forwards every watcher change with an empty name, so listeners treat all of this
            // action's properties as changed.
            this.OnChanged("");
        }

        public override void PerformAction() {
            CloudDriveComm.Info.Options options = null;
            using (Main.Store.UsingLockContext()) {
                // Only the first Options object is used. If the store holds none, the user is told
                // and nothing is sent.
                options = Main.Store.GetObjects<CloudDriveComm.Info.Options>().FirstOrDefault();
                if (options == null) {
                    MessageDialogs.ShowMessage("Options not found.", null);
                    return;
                }
            }
            // The flag is set on the fetched object after the lock is released, and the change
            // goes anywhere only through the SetOptions call below.
            options.IoManagerIgnoreChecksum = true;
            try {
                CloudDriveComm.Comm1.Create().SetOptions(options);
            } catch (Exception ex) {
                // A failed save is reported with the general saving message and the exception.
                MessageDialogs.ShowError(My.Resources.ResourceUI.General_ErrorSaving, ex);
            }
            MessageDialogs.ShowInfo("Future chunk verification errors are now being ignored. To re-enable chunk verification, see Options > Troubleshooting > Ignore chunk verification.");
        }
    }
}
