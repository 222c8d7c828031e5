using CloudDriveComm.Info;
using CloudDriveUI.My.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;

namespace ProviderCatalog
{
    /// <summary>
    /// Whether a drive may be created on a provider. An experimental provider asks the user to
    /// accept its warning first.
    /// </summary>
    static class ProviderPermissions
    {
        public static bool AttentionRequested(ProviderInfo Provider)
        {
            if (Provider.Visibility != ProviderInfo.ProviderVisibility.Experimental)
                return true;

            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
            dialog.InstructionText = ResourceUI.InvisibleProvider_InstructionText;
            dialog.Text = ResourceUI.InvisibleProvider_Text;
            dialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
            dialog.Cancelable = true;
            return dialog.Show() == TaskDialogResult.Yes;
        }
    }
}
