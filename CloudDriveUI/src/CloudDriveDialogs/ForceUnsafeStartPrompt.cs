/*
 * Shows a warning task dialog asking whether to force an unsafe start and rebuild, and sends the
 * force-unsafe-start request through a new Comm1 connection only if the rebuild button was chosen.
 * The button handlers just set a local flag and close the dialog, so the request runs after Show
 * returns rather than inside a dialog callback.
 */
using CloudDriveUI.UI.Dialogs.Caution;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Windows;

namespace CloudDriveDialogs
{
    /// <summary>
    /// Dialog offering to force an unsafe start and rebuild.
    /// </summary>
    sealed class ForceUnsafeStartPrompt
    {
        public ForceUnsafeStartPrompt()
        {
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public void ShowForceUnsafeStartDialog()
        {
            // Response variables
            var enable = false;

            // Dialog
            var diag = new TaskDialog();
            diag.Cancelable = true;
            diag.Caption = "TeldeTo CloudDrive";
            diag.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            diag.InstructionText = CloudDriveUI.My.Resources.ResourceUI.ForceUnsafeStart_InstructionText;
            diag.Text = CloudDriveUI.My.Resources.ResourceUI.ForceUnsafeStart_Text;
            diag.Icon = TaskDialogStandardIcon.Warning;
            diag.DetailsExpandedText = CloudDriveUI.My.Resources.ResourceUI.ForceUnsafeStart_DetailsExpandedText;

            // Buttons
            {
                var withBlock = new TaskDialogButton("Enable", CloudDriveUI.My.Resources.ResourceUI.ForceUnsafeStart_Rebuild);
                withBlock.Default = true;
                // The lambda captures both enable and diag; setting the flag before Close is what
                // lets the code after Show see the user's choice.
                withBlock.Click += (_, _e) =>
                    {
                        enable = true;
                        diag.Close();
                    };
                diag.Controls.Add(withBlock);
            }
            {
                var withBlock = new TaskDialogButton("Close", CloudDriveUI.My.Resources.ResourceUI.Dialog_Close);
                withBlock.Click += (_, _e) =>
                    {
                        diag.Close();
                    };
                diag.Controls.Add(withBlock);
            }

            // Show is modal and returns once a button handler or a cancel closes the dialog;
            // cancelling leaves enable false, so nothing is sent.
            diag.Show();

            // Enable
            if (enable)
            {
                try
                {
                    // A RemotingException from this call is swallowed with no message, while any
                    // other exception is reported through MessageDialogs.ShowError.
                    CloudDriveComm.Comm1.Create().ForceUnsafeStart();
                }
                catch (System.Runtime.Remoting.RemotingException)
                {
                    // Do nothing
                }
                catch (Exception ex)
                {
                    MessageDialogs.ShowError(CloudDriveUI.My.Resources.ResourceUI.ForceUnsafeStart_Error, ex);
                }
            }
        }
    }
}
