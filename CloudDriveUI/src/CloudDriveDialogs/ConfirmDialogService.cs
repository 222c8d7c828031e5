using CloudDriveUI.My.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;

namespace CloudDriveDialogs
{
    /// <summary>
    /// The question before the local cache of a drive is cleared, and the notice once clearing
    /// has started.
    /// </summary>
    sealed class ConfirmDialogService
    {
        /// <summary>
        /// Yes clears the cache; No or closing the dialog keeps it.
        /// </summary>
        public static TaskDialogResult DoDeleteCache()
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            dialog.InstructionText = ResourceUI.ClearCache_ConfirmInstructionText;
            dialog.Text = ResourceUI.ClearCache_ConfirmConfirmText;
            dialog.DetailsExpandedText = ResourceUI.ClearCache_ConfirmDetailsText;
            dialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
            dialog.Cancelable = true;
            return dialog.Show();
        }

        /// <summary>
        /// The clearing runs as a service task, so this only says that it has been started.
        /// </summary>
        public static void DoDeleteCacheCompleted()
        {
            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Information;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            dialog.InstructionText = ResourceUI.ClearCache_ClearingInstructionText;
            dialog.Text = ResourceUI.ClearCache_ClearingText;
            dialog.DetailsExpandedText = ResourceUI.ClearCache_ClearingDetailsText;
            dialog.StandardButtons = TaskDialogStandardButtons.Ok;
            dialog.Show();
        }
    }
}
