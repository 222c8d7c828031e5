/*
 * Asks whether to unmount and remount a cloud drive that is not connected to its storage provider,
 * and starts a Remount task for that drive if the user agrees. ShowReconnectDialog records the
 * choice in a flag from the button handler. After the modal dialog closes, it calls doUnmount,
 * which looks the drive up in the shared UI store while holding the store's lock and hands it to
 * the task system. The store is refreshed afterwards.
 */
using CloudDriveUI.My.Resources;
using CoveUtil.OmniStore;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Windows;

namespace CloudDriveDialogs
{
    sealed class ReconnectPrompt
    {
        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public static void ShowReconnectDialog(Guid cloud_id)
        {
            // Response variables
            var ok = false;

            // Dialog
            var diag = new TaskDialog();
            // Owning the dialog to this process's main window is what lets CenterOwner place it
            // over that window.
            diag.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            diag.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            diag.Caption = "TeldeTo CloudDrive";
            diag.Icon = TaskDialogStandardIcon.None;
            diag.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            diag.InstructionText = "Reconnect to Storage Provider";
            diag.Text = "Your cloud drive is not connected to the storage provider for data recovery and troubleshooting purposes.\r\n\r\nAttempt to reconnect to the storage provider?";
            diag.DetailsExpandedText = "In order to reconnect to the storage provider, your cloud drive will unmount and attempt to remount.";
            diag.Cancelable = true;

            {
                var withBlock = new TaskDialogButton("ButtonSet", "&Unmount and remount");
                withBlock.Default = false;
                withBlock.Click += (_, _e) =>
                    {
                        ok = true;
                        diag.Close();
                    };
                diag.Controls.Add(withBlock);
            }
            {
                var withBlock = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
                // Cancel, not the remount button, is the default, so pressing Enter leaves the
                // drive mounted.
                withBlock.Default = true;
                withBlock.Click += (_, _e) =>
                    {
                        diag.Close();
                    };
                diag.Controls.Add(withBlock);
            }

            diag.Show();

            if (ok)
                doUnmount(cloud_id);

            // Finish
            return;
        }

        /// <summary>
        /// Queues a Remount task rather than unmounting directly; the task state carries the
        /// drive's display name.
        /// </summary>
        static void doUnmount(Guid cloud_id)
        {
            var store = CloudDriveUI.Main.Store;
            // The lock context covers the lookup, the name read and the task start together; it is
            // released before UpdateStore runs.
            using (store.UsingLockContext())
            {
                var cloudInfo = store.GetObjectById(cloud_id) as CloudDriveComm.Info.CloudDriveInfo;
                // If cloud_id does not resolve to a CloudDriveInfo, because it is missing or is
                // another kind of object, the method returns inside the using block, so no task
                // starts and the store is not refreshed.
                if (cloudInfo == null)
                    return;

                var state = new CloudDriveComm.Info.TaskStates.RemountTaskState
                {
                    DriveName = cloudInfo.GetName(store)
                };
                // The drive is passed both as the task's target and as the only object in the
                // array.
                CloudDriveUI.Extensions.Tasks.TaskExtensions.StartTask(cloudInfo, store, "Remount", state, false, new IStorable[] { cloudInfo });
            }

            CloudDriveUI.Main.UpdateStore(false);
        }
    }
}
