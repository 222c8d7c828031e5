/*
 * Handles destroying a single cloud drive. ShowDestroyDialog shows a warning with Destroy and
 * Cancel buttons. The Destroy button closes that dialog and runs ConfirmDestroy, which requires
 * the user to type a word. Destroy then starts a "Destroy" task on the store's CloudDrivesInfo,
 * passing along the CloudDriveInfo whose Uid matches taskState.CloudPartUid. ConfirmDestroy is
 * public and is also the last confirmation step of the delete flow in DeleteCloudDriveDialogs.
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
using System.Windows.Forms;
using Cove.GUI;
using CloudDriveUI.My.Resources;


namespace CloudDriveDialogs
{

    sealed class DestroyDialogs
    {
        private static void Destroy(DestroyTaskState taskState)
        {
            using (var lockContext = CloudDriveUI.Main.Store.UsingLockContext())
            {
                // SingleOrDefault returns null when no drive matches the task's CloudPartUid; in
                // that case the method returns without starting a task or refreshing the store.
                var info = CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>().SingleOrDefault(s => s.Uid == taskState.CloudPartUid);
                if (info == null)
                    return;
                var cloudDrivesInfo = CloudDriveUI.Main.Store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                if (cloudDrivesInfo == null)
                    return;
                // The task is started with both the drives collection and the specific drive as
                // related objects.
                cloudDrivesInfo.StartTask(CloudDriveUI.Main.Store, "Destroy", taskState, false, new IStorable[2] { cloudDrivesInfo, info });
            }

            // Runs after the lock context is disposed, and only when the task was started.
            CloudDriveUI.Main.UpdateStore(false);
        }

        public static void ShowDestroyDialog(DestroyTaskState taskState)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = ResourceUI.DestroyCloudDrive_InstructionText;
            dialog.Text = ResourceUI.DestroyCloudDrive_Text;
            dialog.Cancelable = true;

            var confirmButton = new TaskDialogButton("ButtonDelete", ResourceUI.DestroyCloudDrive_ButtonDestroy);
            confirmButton.Default = false;
            confirmButton.Click += new EventHandler(delegate
            {
                // The task dialog is closed first, and the typed confirmation is then opened from
                // inside this click handler.
                dialog.Close();
                if (ConfirmDestroy())
                    Destroy(taskState);
            }
            );
            dialog.Controls.Add(confirmButton);

            // The Cancel label reuses the delete dialog's resource string.
            var cancelButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
            cancelButton.Default = true;
            cancelButton.Click += new EventHandler(delegate
            {
                dialog.Close();
            }
            );
            dialog.Controls.Add(cancelButton);

            dialog.Show();
        }

        public static bool ConfirmDestroy()
        {
            // TypedConfirmationDialog is used as given; only its Input text and dialog result
            // are checked.
            var dialog = new TypedConfirmationDialog();
            dialog.Title = "StableBit CloudDrive";
            dialog.InstructionText = ResourceUI.DestroyCloudDrive_InstructionText;
            dialog.ConfirmText = ResourceUI.DestroyCloudDrive_ConfirmText;
            dialog.StartPosition = FormStartPosition.CenterParent;

            // The input is trimmed and lower-cased before an ordinal comparison with "destroy".
            // For example, "  Destroy " is accepted but "destroyed" is not, and the dialog must
            // also have returned OK.
            if (dialog.ShowDialog(new WindowHandleOwner(Process.GetCurrentProcess().MainWindowHandle)) == DialogResult.OK && string.CompareOrdinal(dialog.Input.Trim().ToLowerInvariant(), "destroy") == 0)
                return true;
            else
                return false;
        }

    }

}
