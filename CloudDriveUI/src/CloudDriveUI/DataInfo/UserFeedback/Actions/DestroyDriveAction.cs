/*
 * Offers a destroy action for one cloud drive identified by Uid. The constructor builds a
 * RootTasksDataInfo for that Uid and subscribes to it, so any change there is re-raised as this
 * action's own change and bindings re-read IsEnabled. PerformAction finds the drive in the store
 * under its lock, then calls Destroy on a CloudDriveDataInfo wrapper and shows an error dialog if
 * that throws.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CoveUtil.OmniStore;
using CloudDriveComm.Info;
using CloudDriveDialogs;
using CloudDriveUI;
using CloudDriveUI.DataInfo.UserFeedback;
using CloudDriveUI.My.Resources;

namespace CloudDriveUI.DataInfo.UserFeedback.Actions
{
    internal sealed class DestroyDriveAction : ActionBase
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
                return "Destroy...";
            }
        }

        public override void PerformAction()
        {
            CloudDriveInfo CD;
            using (Main.Store.UsingLockContext())
            {
                // SingleOrDefault gives null when no drive has this Uid; the action then returns
                // without any message.
                CD = Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(CD => CD.Uid == CloudDriveUid);
                if (CD is null)
                {
                    return;
                }
            }

            // The wrapper is built after the using block ends, so Destroy runs without the store
            // lock held.
            var CDDataInfo = new CloudDriveDataInfo(CD);
            try
            {
                CDDataInfo.Destroy();
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.DriveSelectionBar_ErrorDestroying, ex);
            }
        }

        private RootTasksDataInfo _RootTasks;

        private RootTasksDataInfo _RootTasks_
        {
            get
            {
                return _RootTasks;
            }

            // Synchronized locks this instance so two setters cannot interleave the detach and
            // attach steps; a fresh delegate still removes the old subscription because delegates
            // compare equal by target and method.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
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

        public DestroyDriveAction(System.Guid CloudDriveUid)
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
