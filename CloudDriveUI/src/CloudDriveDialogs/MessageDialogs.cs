/*
 * Provides three helpers that each show a modal task dialog with a single OK button. Each dialog
 * is centered on the process's main window and uses the product name as its caption. ShowError
 * uses the error icon and shows an exception's message. ShowMessage uses the warning icon and can
 * add expandable details. ShowInfo uses the information icon. ShowMessage and ShowInfo put the
 * product name in the heading line and the caller's text in the body.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;

namespace CloudDriveDialogs
{
    sealed class MessageDialogs
    {
        public static void ShowError(string instructionText, Exception ex)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Error;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = instructionText;
            // Only the exception's Message is shown; the stack trace and inner exceptions are not.
            dialog.Text = ex.Message.ToString();
            dialog.StandardButtons = TaskDialogStandardButtons.Ok;
            dialog.Show();
        }

        public static void ShowMessage(string instructionText, string detailsText = null)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;

            // Null or empty details leave the dialog without an expandable section.
            if (string.IsNullOrEmpty(detailsText))
                dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            else
            {
                // ExpandContent places the details in the content area of the dialog.
                dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
                dialog.DetailsExpandedText = detailsText;
            }

            // The heading is fixed, so the caller's instructionText ends up in the body text
            // rather than the heading.
            dialog.InstructionText = "StableBit CloudDrive";
            dialog.Text = instructionText;
            dialog.StandardButtons = TaskDialogStandardButtons.Ok;
            dialog.Show();
        }

        public static void ShowInfo(string message)
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "StableBit CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Information;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = "StableBit CloudDrive";
            dialog.Text = message;
            dialog.StandardButtons = TaskDialogStandardButtons.Ok;
            dialog.Show();
        }

    }
}
