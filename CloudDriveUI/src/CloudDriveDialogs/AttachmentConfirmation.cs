using CloudDriveComm.Info;
using CloudDriveUI.My.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Asks before attaching a drive that another computer still has attached. Two steps, like
    /// the delete dialogs: the warning, then a Yes/No question naming that computer.
    /// </summary>
    sealed class AttachmentConfirmation
    {
        /// <summary>
        /// True only when both steps are accepted.
        /// </summary>
        public static bool Show(AttachmentInfo attachment)
        {
            // A null computer name is shown as "?" so the message is still formatted.
            var computerName = attachment.ComputerName ?? "?";
            var confirmed = false;

            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            dialog.InstructionText = ResourceUI.AlreadyAttached_InstructionText;
            dialog.Text = string.Format(ResourceUI.AlreadyAttached_ConfirmText, computerName);
            dialog.DetailsExpandedText = ResourceUI.AlreadyAttached_DetailsExpandedText;
            dialog.Cancelable = true;

            var attachButton = new TaskDialogButton("ButtonAttach", ResourceUI.AlreadyAttached_Attach);
            attachButton.Click += (_, _e) =>
            {
                confirmed = true;
                dialog.Close();
            };
            dialog.Controls.Add(attachButton);

            var cancelButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
            // Cancel is the default, so pressing Enter does not attach.
            cancelButton.Default = true;
            cancelButton.Click += (_, _e) => dialog.Close();
            dialog.Controls.Add(cancelButton);

            dialog.Show();

            if (!confirmed)
                return false;

            var confirm = new TaskDialog();
            confirm.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            confirm.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            confirm.Caption = "TeldeTo CloudDrive";
            confirm.Icon = TaskDialogStandardIcon.Warning;
            confirm.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            confirm.InstructionText = ResourceUI.AlreadyAttached_ConfirmInstructionText;
            confirm.Text = string.Format(ResourceUI.AlreadyAttached_ConfirmConfirmText, computerName);
            confirm.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
            confirm.Cancelable = false;
            return confirm.Show() == TaskDialogResult.Yes;
        }
    }
}
