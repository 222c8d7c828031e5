/*
 * Offers a forced drive-letter change for one cloud drive, passing false and true to
 * DriveLetterDialogs.ChangeDriveLetter along with the drive's store object id. IsEnabled reflects
 * TaskRunIsEnabled of a CloudDriveTasksDataInfo created for the drive, and every property change
 * it raises is forwarded through OnChanged so bindings refresh. The id is read under the store
 * lock; the dialog is opened afterwards.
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
    internal sealed class ForceUnassignDriveLetterAction : ActionBase
    {

        private System.Guid CloudDriveUid;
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
            // Stays null when no CloudDriveInfo has this Uid, which routes to the not-found
            // message below.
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
                MessageDialogs.ShowMessage(ResourceUI.Dialog_CloudDriveNotFound, null);
            }
            else
            {
                // Only the store id is passed, not the CloudDriveInfo read under the lock.
                DriveLetterDialogs.ChangeDriveLetter(ObjId.Value, false, true);
            }
        }

        private CloudDriveTasksDataInfo _CloudDriveTasks;

        private CloudDriveTasksDataInfo _CloudDriveTasks_
        {
            get
            {
                return _CloudDriveTasks;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate still detaches the old subscription since delegates compare by
                // target and method; null old or new values are skipped.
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

        public ForceUnassignDriveLetterAction(System.Guid CloudDriveUid)
        {
            this.CloudDriveUid = CloudDriveUid;
            _CloudDriveTasks_ = new(CloudDriveUid);
        }

        private void _CloudDriveTasks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }
    }
}
