/*
 * Runs a "QueryShrinkSize" task for one cloud drive and blocks on a modal progress dialog until
 * the task ends, then exposes the resulting ShrinkSizeInfo. ConfirmShrink starts the task against
 * a snapshot of Main.Store and then shows a marquee dialog. A TaskMonitor on the live store starts
 * when that dialog opens. The monitor's Canceled, Completed and Failed events close the dialog
 * with Cancel, Ok or Retry, and ConfirmShrink returns true only for Ok. The dialog field is shared
 * between ConfirmShrink and these handlers, and it is cleared after Show returns so that later
 * events close nothing.
 */
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.Extensions.Tasks;
using CoveUtil.OmniStore;
using CoveUtil.Tasks.Concurrent.Store;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;
using CloudDriveUI.My.Resources;
using CloudDriveUI;

namespace CloudDriveDialogs
{
    class ShrinkSizeController
    {
        private ShrinkSizeInfo _ShrinkSizeInfo;
        /// <summary>
        /// Set by ConfirmShrink; CloudDrive resolves it against Main.Store on every read.
        /// </summary>
        private Guid cloudDriveUid;

        public ShrinkSizeInfo ShrinkSize
        {
            get { return _ShrinkSizeInfo; }
        }

        public CloudDriveInfo CloudDrive
        {
            // The as cast yields null when the id is not found or the object found is not a
            // CloudDriveInfo.
            get { return Main.Store.GetObjectById(cloudDriveUid) as CloudDriveInfo; }
        }

        public bool ConfirmShrink(Guid cloudDriveUid)
        {
            this.cloudDriveUid = cloudDriveUid;

            // The snapshot is disposed only when the using block ends, which is after the waiting
            // dialog has closed.
            using (var newStore = Main.Store.AsSnapshot())
            {
                var taskState = new QueryShrinkSizeTaskState();

                using (var lockContext1 = newStore.UsingLockContext())
                {
                    var cloudDriveInfo = CloudDrive;
                    if (cloudDriveInfo == null)
                        return false;

                    taskState.DriveName = CloudDrive.GetName(newStore);

                    // If the task cannot be started, the method returns false without showing the
                    // waiting dialog.
                    if (cloudDriveInfo.StartTask(newStore, "QueryShrinkSize", taskState, false, new IStorable[] { cloudDriveInfo }) == false)
                        return false;
                }

                // Show a waiting dialog.
                //
                this.dialog = new TaskDialog();
                dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
                dialog.Cancelable = false;
                dialog.Caption = " StableBit CloudDrive";
                dialog.InstructionText = ResourceUI.Dialog_PleaseWait;

                dialog.ProgressBar = new TaskDialogProgressBar("Progress1");
                dialog.ProgressBar.State = TaskDialogProgressBarState.Marquee;

                // Dismissing through this Close button gives a result other than Ok, so
                // ConfirmShrink returns false.
                dialog.StandardButtons = TaskDialogStandardButtons.Close;

                // Assigning the property subscribes this controller's handlers to the new
                // monitor's events.
                this.TaskMonitor = new TaskMonitor<CloudDriveInfo>(Main.Store, CloudDrive, "QueryShrinkSize");

                // Starting the monitor on Opened means its events arrive only once the dialog is
                // on screen and can be closed.
                dialog.Opened += delegate { TaskMonitor.StartMonitor(); };

                var result = dialog.Show();
                // Clearing the field turns any later CloseDialog call into a no-op.
                this.dialog = null;

                if (result == TaskDialogResult.Ok)
                    return true;
                else
                    return false;
            }
        }

        private TaskMonitor<CloudDriveInfo> _TaskMonitor;

        private TaskMonitor<CloudDriveInfo> TaskMonitor
        {
            get { return _TaskMonitor; }
            // Synchronized serializes setter calls on this instance, so the unsubscribe and
            // subscribe steps are not interleaved.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // New delegates are created on each call; removal from the old monitor still works
                // because delegates with the same target and method compare equal.
                var canceledHandler = new TaskMonitor<CloudDriveInfo>.CanceledEventHandler(TaskMonitor_Canceled);
                var completedHandler = new TaskMonitor<CloudDriveInfo>.CompletedEventHandler(TaskMonitor_Completed);
                var failedHandler = new TaskMonitor<CloudDriveInfo>.FailedEventHandler(TaskMonitor_Failed);

                var oldMonitor = _TaskMonitor;
                if (oldMonitor != null)
                {
                    oldMonitor.Canceled -= canceledHandler;
                    oldMonitor.Completed -= completedHandler;
                    oldMonitor.Failed -= failedHandler;
                }

                _TaskMonitor = value;

                var newMonitor = _TaskMonitor;
                if (newMonitor != null)
                {
                    newMonitor.Canceled += canceledHandler;
                    newMonitor.Completed += completedHandler;
                    newMonitor.Failed += failedHandler;
                }
            }
        }

        void TaskMonitor_Canceled()
        {
            this.CloseDialog();
        }

        void TaskMonitor_Completed()
        {
            // Get shrink size stats.
            //
            var newStore = Main.Store.AsSnapshot();

            using (var lockContext = newStore.UsingLockContext())
            {
                if (this.CloudDrive == null)
                    MessageDialogs.ShowError(CloudDriveUI.My.Resources.ResourceUI.Dialog_TaskFailed, new NullReferenceException());

                // The first ShrinkSizeInfo related to the drive is read from a fresh snapshot of
                // the store.
                _ShrinkSizeInfo = newStore.GetFirstObject<ShrinkSizeInfo>(this.CloudDrive);
            }

            if (_ShrinkSizeInfo == null)
                MessageDialogs.ShowError(CloudDriveUI.My.Resources.ResourceUI.Dialog_TaskFailed, new NullReferenceException());

            // This close happens after any error message has been dismissed, so ConfirmShrink then
            // returns true.
            this.CloseDialog(TaskDialogResult.Ok);
        }

        void TaskMonitor_Failed(Exception ex)
        {
            // The dialog is closed with Retry before the error is shown; Retry makes ConfirmShrink
            // return false.
            this.CloseDialog(TaskDialogResult.Retry);
            MessageDialogs.ShowError(CloudDriveUI.My.Resources.ResourceUI.Dialog_TaskFailed, ex);
        }

        private void CloseDialog()
        {
            if (this.dialog != null)
                this.dialog.Close(TaskDialogResult.Cancel);
        }

        private void CloseDialog(TaskDialogResult result)
        {
            if (this.dialog != null)
                this.dialog.Close(result);
        }

        private TaskDialog dialog;

    }
}
