using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Asked before the encryption credentials are saved to a fixed local disk, where they can be
    /// lost together with the computer.
    /// </summary>
    sealed class ConfirmDialog
    {
        /// <summary>
        /// Yes saves there; No or closing the dialog saves nothing.
        /// </summary>
        public static bool Show()
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.InstructionText = "Save the encryption credentials to a local disk?";
            dialog.Text = "If this disk fails or the computer is lost, the credentials are lost with it. A removable disk or a printout kept apart from the computer is safer.";
            dialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
            dialog.Cancelable = true;
            return dialog.Show() == TaskDialogResult.Yes;
        }
    }
}
