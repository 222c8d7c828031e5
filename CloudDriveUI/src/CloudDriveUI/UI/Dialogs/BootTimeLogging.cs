/*
 * Runs a two-step flow for turning on boot-time logging. ShowBootLogDialog asks for consent and
 * registers the logging through a Comm1 connection; on success it calls Reboot, which asks whether
 * to restart now or later. In each dialog the buttons only set a local flag and close, and the
 * service calls happen after the modal Show returns. When the UI is in the local connection mode,
 * the logs folder in the text becomes a link that opens that folder in Explorer; in any other mode
 * it is plain text.
 */
using System;
using CloudDriveUI;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Diagnostics;

namespace CloudDriveUI.UI.Dialogs
{
    /// <summary>
    /// Dialog for enabling boot-time logging.
    /// </summary>
    public sealed class BootTimeLogging
    {
        public BootTimeLogging()
        {
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public void ShowBootLogDialog()
        {
            // Response variables
            var enable = false;

            // Dialog
            var diag = new TaskDialog();
            diag.Cancelable = true;
            diag.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            diag.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            diag.Caption = "TeldeTo CloudDrive";
            diag.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            diag.InstructionText = My.Resources.ResourceUI.BootTimeLogging_InstructionText;
            // Only the local connection mode gets the clickable path; the click handler below
            // expands environment variables and opens a folder on this machine.
            var localMode = CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Local;
            string relativeLogsPath = "";
            if (localMode)
                relativeLogsPath = "<A HREF=\"%PROGRAMDATA%\\TeldeTo CloudDrive\\Service\\Logs\\CloudFsDisk\">%PROGRAMDATA%\\TeldeTo CloudDrive\\Service\\Logs\\CloudFsDisk</A>";
            else
                relativeLogsPath = @"%PROGRAMDATA%\StableBit CloudDrive\Service\Logs\CloudFsDisk";
            // The resource text is used as a format string whose placeholder receives either the
            // anchor markup or the plain path.
            diag.Text = string.Format(My.Resources.ResourceUI.BootTimeLogging_Text, relativeLogsPath);
            if (localMode)
            {
                // Hyperlinks must be enabled for the anchor markup to render as a link and for
                // HyperlinkClick to fire.
                diag.HyperlinksEnabled = true;
                diag.HyperlinkClick += (_, _e) =>
                    {
                        // The handler ignores which link was clicked and always opens this one
                        // expanded folder, creating it first if it does not exist so Explorer has
                        // a folder to open.
                        var logsPath = Environment.ExpandEnvironmentVariables(@"%PROGRAMDATA%\StableBit CloudDrive\Service\Logs\CloudFsDisk");
                        if (!System.IO.Directory.Exists(logsPath))
                            System.IO.Directory.CreateDirectory(logsPath);
                        var psi = new ProcessStartInfo();
                        psi.FileName = "Explorer.exe";
                        psi.Arguments = logsPath;
                        psi.UseShellExecute = true;
                        Process.Start(psi);
                    };
            }
            diag.Icon = TaskDialogStandardIcon.Information;
            diag.DetailsExpandedText = My.Resources.ResourceUI.BootTimeLogging_DetailsExpandedText;

            // Buttons
            {
                var button = new TaskDialogButton("Enable", My.Resources.ResourceUI.BootTimeLogging_Enable);
                button.Default = true;
                button.Click += (_, _e) =>
                    {
                        enable = true;
                        diag.Close();
                    };
                diag.Controls.Add(button);
            }
            {
                var button = new TaskDialogButton("Close", My.Resources.ResourceUI.Dialog_Close);
                button.Click += (_, _e) =>
                    {
                        diag.Close();
                    };
                diag.Controls.Add(button);
            }

            // Modal; after it returns, enable is true only if the Enable button was clicked.
            diag.Show();

            // Enable
            if (enable)
            {
                try
                {
                    CloudDriveComm.Comm1.Create().RegisterBootTimeLogging();
                }
                catch (Exception ex)
                {
                    // On a registration failure the error is shown and the early return skips the
                    // reboot prompt.
                    CloudDriveDialogs.MessageDialogs.ShowError(My.Resources.ResourceUI.BootTimeLogging_Error, ex);
                    return;
                }

                // The reboot prompt is reached only after registration succeeded.
                Reboot();
            }
        }

        /// <summary>
        /// Shows the dialog asking for a reboot.
        /// </summary>
        private void Reboot()
        {
            // Response variables
            var ok = false;

            // Dialog
            var diag = new TaskDialog();
            // This second dialog has no owner window, unlike the first, so it is not placed with
            // CenterOwner.
            diag.Cancelable = true;
            diag.Caption = "TeldeTo CloudDrive";
            diag.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            diag.InstructionText = My.Resources.ResourceUI.BootTimeLogging_Reboot_InstructionText;
            diag.Text = My.Resources.ResourceUI.BootTimeLogging_Reboot_Text;
            diag.Icon = TaskDialogStandardIcon.Information;

            {
                var button = new TaskDialogButton("Reboot", My.Resources.ResourceUI.BootTimeLogging_Reboot_RebootNow);
                button.Click += (_, _e) =>
                {
                    ok = true;
                    diag.Close();
                };
                // The footer checkbox holds the force-close option; its state is read after Show
                // and sent with the reboot request.
                diag.FooterCheckBoxText = My.Resources.ResourceUI.BootTimeLogging_Reboot_ForceClose;
                diag.Controls.Add(button);
            }
            {
                var button = new TaskDialogButton("RebootLater", My.Resources.ResourceUI.BootTimeLogging_Reboot_Later);
                // Later is the default button, so pressing Enter does not restart the machine.
                button.Default = true;
                button.Click += (_, _e) =>
                {
                    diag.Close();
                };
                diag.Controls.Add(button);
            }

            diag.Show();

            // Reboot
            if (ok)
            {
                try
                {
                    // Any exception from the cast or the call is caught below and shown as a
                    // reboot error, and the method then returns normally.
                    CloudDriveComm.Comm1.Create().Reboot((bool)diag.FooterCheckBoxChecked);
                }
                catch (Exception ex)
                {
                    CloudDriveDialogs.MessageDialogs.ShowError(My.Resources.ResourceUI.BootTimeLogging_Reboot_Error, ex);
                }
            }

            // Finish
            return;
        }
    }
}
