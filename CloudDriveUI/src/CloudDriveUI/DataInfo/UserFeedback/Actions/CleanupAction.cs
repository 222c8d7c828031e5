/*
 * Offers a cleanup action for one cloud drive, enabled only while that drive's task runner allows
 * runs. Performing it finds the drive in the shared store under the store lock and passes the
 * store's object id for it to DriveDismisser.Cleanup.
 */
using CoveUtil;
using System;
using System.ComponentModel;
using System.Linq;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveDialogs;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions {
    internal sealed class CleanupAction : ActionBase {
        /// <summary>
        /// Set once by the constructor and used both to build the task watcher and to find the
        /// drive in the store.
        /// </summary>
        Guid CloudDriveUid;

        public override bool IsEnabled {
            get { return this._CloudDriveTasks.TaskRunIsEnabled; }
        }

        public override string ActionName {
            get { return "Cleanup..."; }
        }

        public override void PerformAction() {
            Guid CloudDriveUid;
            // Only the lookup runs under the store lock, and Cleanup is called after the lock is
            // released. If no drive with this Uid is present, nothing happens.
            using (Main.Store.UsingLockContext()) {
                var CloudDrive = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == this.CloudDriveUid);
                if (CloudDrive == null) return;
                // The value passed on is the store's object id for the drive, held in this local,
                // which shadows the field of the same name.
                CloudDriveUid = Main.Store.GetObjectId(CloudDrive);
            }
            DriveDismisser.Cleanup(CloudDriveUid);
        }

        private CloudDriveTasksDataInfo _CloudDriveTasks {
            get {
                return this.__CloudDriveTasks;
            }
            set {
                // A freshly built delegate for the same method and target compares equal to the
                // earlier one, so removing it detaches the earlier subscription. A replaced
                // watcher therefore stops raising changes here.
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

        public CleanupAction(Guid CloudDriveUid) {
            this.CloudDriveUid = CloudDriveUid;
            this._CloudDriveTasks = new CloudDriveTasksDataInfo(this.CloudDriveUid);
        }

        private void _CloudDriveTasks_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Every watcher change is forwarded through OnChanged with an empty name, meaning all
            // properties may have changed.
            this.OnChanged("");
        }
    }
}
