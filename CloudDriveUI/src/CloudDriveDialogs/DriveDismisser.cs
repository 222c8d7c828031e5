using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My.Resources;
using CoveUtil.OmniStore;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Asks whether to clean up the data a drive has left on its provider, and starts the cleanup
    /// task on that drive.
    /// </summary>
    sealed class DriveDismisser
    {
        /// <summary>
        /// cloudDriveId is the store object id of the drive.
        /// </summary>
        public static void Cleanup(Guid cloudDriveId)
        {
            var confirmed = false;

            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.None;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            dialog.InstructionText = ResourceUI.Cleanup_InstructionText;
            dialog.Text = ResourceUI.Cleanup_Text;
            dialog.DetailsExpandedText = ResourceUI.Cleanup_DetailsExpandedText;
            dialog.Cancelable = true;

            var cleanupButton = new TaskDialogButton("ButtonCleanup", ResourceUI.Cleanup_ButtonCleanup);
            cleanupButton.Default = true;
            cleanupButton.Click += (_, _e) =>
            {
                confirmed = true;
                dialog.Close();
            };
            dialog.Controls.Add(cleanupButton);

            var cancelButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
            cancelButton.Click += (_, _e) => dialog.Close();
            dialog.Controls.Add(cancelButton);

            dialog.Show();

            if (!confirmed)
                return;

            var store = CloudDriveUI.Main.Store;
            using (store.UsingLockContext())
            {
                // A drive that has left the store meanwhile is skipped.
                var cloudDrive = store.GetObjectById(cloudDriveId) as CloudDriveInfo;
                if (cloudDrive == null)
                    return;

                var state = new CleanupTaskState
                {
                    DriveName = cloudDrive.GetName(store)
                };
                cloudDrive.StartTask(store, "Cleanup", state, false, new IStorable[] { cloudDrive });
            }

            CloudDriveUI.Main.UpdateStore(false);
        }
    }
}
