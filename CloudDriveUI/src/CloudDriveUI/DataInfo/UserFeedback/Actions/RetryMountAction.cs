/*
 * Offers a retry-mount action for one cloud drive, calling RetryMount on a CloudDriveDataInfo
 * wrapper built from the drive found in the store. Its IsEnabled value comes from
 * RootTaskRunIsEnabled of a RootTasksDataInfo for the same Uid, and every change that object
 * raises is re-raised here through OnChanged with an empty name. Failures from RetryMount become
 * an error dialog.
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

    internal sealed class RetryMountAction : ActionBase
    {

        private System.Guid _CloudDriveUid;
        public override bool IsEnabled
        {
            get
            {
                return _RootTasks.RootTaskRunIsEnabled;
            }
        }

        public override string ActionName
        {
            get
            {
                return "Retry...";
            }
        }

        public override void PerformAction()
        {
            CloudDriveInfo CD;
            using (Main.Store.UsingLockContext())
            {
                // Null when the Uid is not in the store; the action then does nothing. The wrapper
                // and mount call come after the lock is released.
                CD = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == _CloudDriveUid);
                if (CD is null)
                {
                    return;
                }
            }

            var CDDataInfo = new CloudDriveDataInfo(CD);
            try
            {
                CDDataInfo.RetryMount();
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorMountingDrive, ex);
            }
        }

        private RootTasksDataInfo _RootTasks;
        private RootTasksDataInfo _RootTasks_
        {
            get
            {
                return _RootTasks;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Detaching then attaching keeps one subscription per assigned RootTasksDataInfo;
                // removing a fresh delegate works because delegates compare by target and method.
                var eventHandler = new PropertyChangedEventHandler(RootTasks_PropertyChanged);
                if (_RootTasks is not null)
                {
                    _RootTasks.PropertyChanged -= eventHandler;
                }

                _RootTasks = value;
                if (_RootTasks is not null)
                {
                    _RootTasks.PropertyChanged += eventHandler;
                }
            }
        }

        public RetryMountAction(System.Guid CloudDriveUid)
        {
            _CloudDriveUid = CloudDriveUid;
            // The property setter, not the field, is assigned so that the change handler gets
            // attached.
            _RootTasks_ = new(CloudDriveUid);
        }

        private void RootTasks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }
    }
}
