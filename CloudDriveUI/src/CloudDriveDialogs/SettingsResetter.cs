using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveUI.My.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Diagnostics;
using System.Linq;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Puts the service options and the default I/O performance back to their defaults, and on
    /// request the options of every drive too.
    /// </summary>
    sealed class SettingsResetter
    {
        public void ResetAllSettings()
        {
            var reset = false;

            var dialog = new TaskDialog();
            dialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            dialog.Caption = "TeldeTo CloudDrive";
            dialog.Icon = TaskDialogStandardIcon.Warning;
            dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            dialog.InstructionText = ResourceUI.ResetAllSettings_InstructionText;
            dialog.Text = ResourceUI.ResetAllSettings_Text;
            dialog.DetailsExpandedText = ResourceUI.ResetAllSettings_DetailsExpandedText;
            // The footer check box extends the reset to the options of each drive.
            dialog.FooterCheckBoxText = ResourceUI.ResetAllSettings_CheckboxText;
            dialog.FooterCheckBoxChecked = false;
            dialog.Cancelable = true;

            var resetButton = new TaskDialogButton("ButtonReset", ResourceUI.ResetAllSettings_Reset);
            resetButton.Click += (_, _e) =>
            {
                reset = true;
                dialog.Close();
            };
            dialog.Controls.Add(resetButton);

            var cancelButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
            // Cancel is the default, so pressing Enter resets nothing.
            cancelButton.Default = true;
            cancelButton.Click += (_, _e) => dialog.Close();
            dialog.Controls.Add(cancelButton);

            dialog.Show();

            if (!reset)
                return;

            try
            {
                Guid[] driveUids = new Guid[] { };
                if (dialog.FooterCheckBoxChecked == true)
                {
                    using (CloudDriveUI.Main.Store.UsingLockContext())
                    {
                        driveUids = CloudDriveUI.Main.Store.GetObjects<CloudDriveInfo>().Select(drive => drive.Uid).ToArray();
                    }
                }

                var comm = Comm1.Create();
                comm.SetOptions(new Options());

                var globalOptions = new CloudDriveGlobalOptions();
                globalOptions.InitializeGlobalDefaults();
                // The empty Guid addresses the defaults that drives without their own options use.
                comm.SetDiskOptions(Guid.Empty, globalOptions);

                foreach (Guid driveUid in driveUids)
                {
                    comm.SetDiskOptions(driveUid, new CloudDriveOptions());
                }
            }
            catch (Exception ex)
            {
                MessageDialogs.ShowError(ResourceUI.ResetAllSettings_Error, ex);
            }

            CloudDriveUI.Main.UpdateStore(false);
        }
    }
}
