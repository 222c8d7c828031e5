/*
 * Shows a caution dialog with two web links. If the user ticks the footer checkbox, a NoCaution
 * tag carrying the Tag string is added through a Comm1 connection and the UI store is refreshed.
 * The Tag property is the value that identifies this caution in the stored tag.
 */
using CloudDriveUI.My.Resources;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;

namespace CloudDriveUI.UI.Dialogs.Caution
{
    public sealed class GoogleDrive1
    {
        public GoogleDrive1()
        {
        }

        /// <summary>
        /// A fixed string, so every tag saved by this dialog carries the same value.
        /// </summary>
        public static string Tag
        {
            get { return "Google Drive 1"; }
        }

        /// <summary>
        /// Shows the dialog.
        /// </summary>
        public static void ShowCautionDialog()
        {
            // Dialog
            var diag = new TaskDialog();
            diag.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            diag.StartupLocation = TaskDialogStartupLocation.CenterOwner;
            diag.Caption = "TeldeTo CloudDrive";
            diag.Icon = TaskDialogStandardIcon.Warning;
            diag.InstructionText = ResourceUI.Dialog_Caution;
            var url1 = @"<A HREF=""https://www.zdnet.com/article/google-heres-what-caused-sundays-big-outage"">https://www.zdnet.com/article/google-heres-what-caused-sundays-big-outage</A>";
            var url2 = @"<A HREF=""https://www.us-cert.gov/sites/default/files/publications/data_backup_options.pdf"">https://www.us-cert.gov/sites/default/files/publications/data_backup_options.pdf</A>";
            // The two anchor strings fill the resource text's placeholders in order, and
            // HyperlinksEnabled below turns the markup into clickable links.
            diag.Text = string.Format(
                ResourceUI.DialogCautionGoogleDrive1_Text,
                url1,
                url2);
            diag.FooterCheckBoxText = "&Don't show this again";
            diag.HyperlinksEnabled = true;
            diag.HyperlinkClick += (_, _e) =>
                {
                    // Passes the link text the dialog reports to Main.OpenWebsite.
                    Main.OpenWebsite(_e.LinkText);
                };
            diag.StandardButtons = TaskDialogStandardButtons.Ok;
            diag.Cancelable = true;

            diag.Show();
            // FooterCheckBoxChecked is a nullable bool, and GetValueOrDefault treats null as
            // unchecked, in which case nothing is saved.
            if (diag.FooterCheckBoxChecked.GetValueOrDefault())
            {
                try
                {
                    var comm = CloudDriveComm.Comm1.Create();
                    var tag = new CloudDriveComm.Info.Tags.NoCaution();
                    tag.Tag = Tag;
                    comm.AddObject(tag, new Guid(), true);
                    // The store is refreshed only after the tag has been added; if either step
                    // throws, a save error is shown instead.
                    CloudDriveUI.Main.UpdateStore(false);
                }
                catch (Exception ex)
                {
                    CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorSaving, ex);
                }
            }
        }
    }
}
