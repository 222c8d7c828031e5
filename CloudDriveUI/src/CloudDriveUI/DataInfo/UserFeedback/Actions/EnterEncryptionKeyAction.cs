/*
 * Offers an unlock action for one cloud drive identified by Uid, which calls PromptUnlock on a
 * CloudDriveDataInfo wrapper for that drive. Its enabled state mirrors RootTaskRunIsEnabled of a
 * RootTasksDataInfo created for the same Uid, and every property change there is forwarded through
 * OnChanged with an empty name. The drive is looked up under the store lock, and errors from the
 * prompt are shown as an error dialog rather than propagated.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CloudDriveComm.Info;
using CloudDriveDialogs;
using CloudDriveUI;
using CloudDriveUI.DataInfo.UserFeedback;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions
{
    internal sealed class EnterEncryptionKeyAction : ActionBase
    {

        private System.Guid CloudDriveUid;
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
                return "Unlock...";
            }
        }

        public override void PerformAction()
        {
            CloudDriveInfo CD;
            using (Main.Store.UsingLockContext())
            {
                // No match returns quietly; the lock is released before the prompt, so it is not
                // held while PromptUnlock runs.
                CD = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == CloudDriveUid);
                if (CD is null)
                {
                    return;
                }
            }

            var CDDataInfo = new CloudDriveDataInfo(CD);
            try
            {
                CDDataInfo.PromptUnlock();
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorUnlockingDrive, ex);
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
                // Removing a newly created delegate works because delegate equality compares
                // target and method, so re-assigning the property moves the subscription instead
                // of doubling it.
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

        public EnterEncryptionKeyAction(System.Guid CloudDriveUid)
        {
            this.CloudDriveUid = CloudDriveUid;
            _RootTasks_ = new(CloudDriveUid);
        }

        private void RootTasks_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnChanged();
        }
    }
}
