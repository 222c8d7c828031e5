/*
 * Walks the user through deleting a cloud drive. A warning dialog with Delete and Cancel buttons
 * comes first. If an attachment is given, a Yes/No dialog naming its computer follows. Then
 * DestroyDialogs.ConfirmDestroy asks for a typed confirmation. Only when every step passes does it
 * start a "DeleteCloudDrive" task on the store's CloudDrivesInfo and refresh the store. The Delete
 * button only records a flag, so the follow-up dialogs open after the first one has closed.
 */
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.Extensions.Tasks;
using CoveUtil.OmniStore;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Strings;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;
using System.Linq;
using CloudDriveUI.My.Resources;


namespace CloudDriveDialogs
{
    sealed class DeleteCloudDriveDialogs
    {
        public static void ShowDeleteDialog(DeleteCloudDriveTaskState taskState, AttachmentInfo attchment)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = ResourceUI.DeleteCloudDrive_InstructionText;
            dialog.Text = ResourceUI.DeleteCloudDrive_Text;
            dialog.Cancelable = true;

            // Set only by the Delete button handler and read after Show returns; it stays false
            // when the user clicks Cancel or dismisses the dialog.
            bool confirmed = false;

            var confirmButton = new TaskDialogButton("ButtonDelete", ResourceUI.DeleteCloudDrive_ButtonDelete);
            confirmButton.Default = false;
            confirmButton.Click += new EventHandler(delegate
            {
                confirmed = true;
                dialog.Close();
            }
            );
            dialog.Controls.Add(confirmButton);

            var cancelButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
            // Cancel is the default button, so pressing Enter does not start a delete.
            cancelButton.Default = true;
            cancelButton.Click += new EventHandler(delegate
            {
                dialog.Close();
            }
            );
            dialog.Controls.Add(cancelButton);

            dialog.Show();

            if (confirmed)
            {
                // A null attachment skips the computer-name question; otherwise only a Yes answer
                // moves on to the typed confirmation.
                if (attchment == null || ConfirmAttachmentDelete(attchment) == TaskDialogResult.Yes)
                {
                    if (DestroyDialogs.ConfirmDestroy())
                        Destroy(taskState);
                }
            }
        }


        private static TaskDialogResult ConfirmAttachmentDelete(AttachmentInfo attchment)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = ResourceUI.DeleteCloudDrive_ConfirmInstructionText;
            // The computer name is formatted into the text, with "?" used when ComputerName is
            // null.
            dialog.Text = string.Format(ResourceUI.DeleteCloudDrive_ConfirmConfirmText, attchment.ComputerName ?? "?");

            dialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
            // Any answer other than Yes is treated by the caller as declining the delete.
            dialog.Cancelable = false;
            return dialog.Show();
        }



        private static void Destroy(DeleteCloudDriveTaskState taskState)
        {
            // The lock context is held only while CloudDrivesInfo is looked up and the task is
            // started, and is released before UpdateStore runs.
            using (var lockContext = CloudDriveUI.Main.Store.UsingLockContext())
            {
                var cloudDrivesInfo = CloudDriveUI.Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                // With no CloudDrivesInfo in the store, the method returns quietly: no task is
                // started and the store is not refreshed.
                if (cloudDrivesInfo == null)
                    return;
                // CloudDrivesInfo is both the object starting the task and its only related
                // object.
                cloudDrivesInfo.StartTask(CloudDriveUI.Main.Store, "DeleteCloudDrive", taskState, false, new IStorable[] { cloudDrivesInfo });
            }

            CloudDriveUI.Main.UpdateStore(false);
        }

    }

}
