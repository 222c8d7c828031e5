/*
 * Offers a forced read-only change for one cloud drive, with the target read-only value fixed at
 * construction. Unlike the root-task actions, it is enabled by TaskRunIsEnabled of a
 * CloudDriveTasksDataInfo for the drive, whose property changes are forwarded via OnChanged.
 * PerformAction resolves the drive's store object id under the store lock and hands it, with
 * IsReadOnly and true, to ReadOnlyDialogs.ChangeReadOnly.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CoveUtil.OmniStore;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveDialogs;
using CloudDriveUI;
using CloudDriveUI.DataInfo.UserFeedback;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions
{
    internal sealed class ForceSetReadOnlyAction : ActionBase
    {

        private System.Guid CloudDriveUid;
        /// <summary>
        /// Read-only value passed to ChangeReadOnly; set once in the constructor.
        /// </summary>
        private bool IsReadOnly;
        public override bool IsEnabled
        {
            get
            {
                return _CloudDriveTasks.TaskRunIsEnabled;
            }
        }

        public override string ActionName
        {
            get
            {
                return "Force...";
            }
        }

        public override void PerformAction()
        {
            // Only the object id leaves the lock, so the dialog receives an id rather than the
            // store object and opens after the lock is released.
            System.Guid? ObjId = null;
            using (Main.Store.UsingLockContext())
            {
                var CD = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == CloudDriveUid);
                if (CD is not null)
                {
                    ObjId = Main.Store.GetObjectId(CD);
                }
            }

            if (!ObjId.HasValue)
            {
                // A missing drive is reported to the user, unlike the root-task actions, which
                // return silently.
                MessageDialogs.ShowMessage(ResourceUI.Dialog_CloudDriveNotFound, null);
            }
            else
            {
                ReadOnlyDialogs.ChangeReadOnly(ObjId.Value, IsReadOnly, true);
            }
        }

        private CloudDriveTasksDataInfo _CloudDriveTasks;

        private CloudDriveTasksDataInfo _CloudDriveTasks_
        {
            get
            {
                return _CloudDriveTasks;
            }

            // Synchronized keeps concurrent setters from interleaving the detach and attach steps.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new PropertyChangedEventHandler(_CloudDriveTasks_PropertyChanged);
                if (_CloudDriveTasks is not null)
                {
                    _CloudDriveTasks.PropertyChanged -= eventHandler;
                }

                _CloudDriveTasks = value;
                if (_CloudDriveTasks is not null)
                {
                    _CloudDriveTasks.PropertyChanged += eventHandler;
                }
            }
        }

        public ForceSetReadOnlyAction(System.Guid CloudDriveUid, bool IsReadOnly)
        {
            this.CloudDriveUid = CloudDriveUid;
            this.IsReadOnly = IsReadOnly;
            _CloudDriveTasks_ = new(CloudDriveUid);
        }

        private void _CloudDriveTasks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }
    }
}
