/*
 * Shows a modal dialog asking whether to detach a cloud drive, with a footer checkbox that chooses
 * a forced unmount. Clicking Detach may open a second Yes/No warning when a lot of data is still
 * waiting to upload. A Yes there sets a flag that the first dialog's click handler shares with the
 * calling method. Once the first dialog closes, a set flag leads to the store being locked, the
 * drive and the drive collection being looked up, and an "Unmount" task being started before the
 * store is refreshed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using CoveUtil;
using CoveUtil.OmniStore;
using CloudDriveComm;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.Extensions.Tasks;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace CloudDriveDialogs
{
    internal sealed class UnmountDialog
    {
        public static void ShowUnmountDialog(Guid cloudDriveUid, ulong uploadBytesRemaining, ProviderInfo providerInfo)
        {
            // Captured by the Detach lambda and passed by ref to OnDetach, so setting it there
            // updates the captured variable read after Show returns.
            bool confirmed = false;

            var taskDialog = new TaskDialog();

            // Owning the dialog by the process main window lets CenterOwner place it over that
            // window.
            taskDialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
            taskDialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;

            taskDialog.Caption = "StableBit CloudDrive";
            taskDialog.Icon = TaskDialogStandardIcon.None;
            taskDialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
            taskDialog.InstructionText = CloudDriveUI.My.Resources.ResourceUI.Unmount_InstructionText;
            taskDialog.Text = CloudDriveUI.My.Resources.ResourceUI.Unmount_Text;
            taskDialog.DetailsExpandedText += CloudDriveUI.My.Resources.ResourceUI.Force_ToolTip;
            // The state of this checkbox when the dialog closes becomes the forceUnmount argument.
            taskDialog.FooterCheckBoxText = CloudDriveUI.My.Resources.ResourceUI.Unmount_FooterCheckBoxText;
            taskDialog.FooterCheckBoxChecked = false;
            taskDialog.Cancelable = true;

            // Detach is not the default button; Cancel is, so pressing Enter does not start an
            // unmount.
            var buttonDetach = new TaskDialogButton("ButtonDetach", "&Detach");
            { buttonDetach.Default = false; buttonDetach.Click += (sender, e) => OnDetach(uploadBytesRemaining, providerInfo, taskDialog, ref confirmed); };
            taskDialog.Controls.Add(buttonDetach);

            var buttonCancel = new TaskDialogButton("ButtonCancel", CloudDriveUI.My.Resources.ResourceUI.DeleteCloudDrive_ButtonCancel);
            { buttonCancel.Default = true; buttonCancel.Click += (sender, e) => OnCancel(taskDialog); };
            taskDialog.Controls.Add(buttonCancel);

            // Blocks until a button handler calls Close or the user dismisses it; Cancelable lets
            // Escape or the close box exit with confirmed still false.
            taskDialog.Show();

            // Only a Yes in ShowConfirmUnmount reaches here; any other way out leaves the drive
            // mounted.
            if (confirmed) CloudDriveUnmountByUid(cloudDriveUid, taskDialog.FooterCheckBoxChecked.Value);
        }

        /// <summary>
        /// Under 10 MiB (10 * 1024 * 1024 = 10,485,760 bytes) still to upload returns Yes without
        /// asking. More gets a second Yes/No prompt showing that amount and the provider name.
        /// </summary>
        private static TaskDialogResult ShowConfirmUnmount(ulong uploadBytesRemaining, ProviderInfo providerInfo)
        {
            if (uploadBytesRemaining < 10 * 1024 * 1024) return TaskDialogResult.Yes;
            else
            {
                var taskDialog = new TaskDialog();
                taskDialog.OwnerWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                taskDialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
                taskDialog.Caption = "StableBit CloudDrive";
                taskDialog.Icon = TaskDialogStandardIcon.Warning;
                taskDialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
                taskDialog.InstructionText = CloudDriveUI.My.Resources.ResourceUI.Unmount_InstructionText;
                taskDialog.Text = string.Format(CloudDriveUI.My.Resources.ResourceUI.UnmountConfirm_Text, CoveUtil.Str.ToHumanSize(uploadBytesRemaining, false), providerInfo.Name);
                // With Cancelable false, only Yes or No can close this prompt.
                taskDialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
                taskDialog.Cancelable = false;
                return taskDialog.Show();
            }
        }

        private static void OnDetach(ulong uploadBytesRemaining, ProviderInfo providerInfo, TaskDialog taskDialog, ref bool confirmed)
        {
            // The main dialog closes on any answer, so a No ends the whole unmount rather than
            // returning to the first dialog.
            if (ShowConfirmUnmount(uploadBytesRemaining, providerInfo) == TaskDialogResult.Yes) confirmed = true;
            taskDialog.Close();
        }

        private static void OnCancel(TaskDialog taskDialog)
        {
            taskDialog.Close();
        }

        private static void CloudDriveUnmountByUid(Guid cloudDriveUid, bool forceUnmount)
        {
            var store = CloudDriveUI.Main.Store;

            // The lock covers both lookups and the task start; UpdateStore runs only after it is
            // released.
            using(var lockContext = store.UsingLockContext())
            {
                var cloudDriveInfo = store.GetObjectById(cloudDriveUid) as CloudDriveInfo;
                if (cloudDriveInfo == null) return;

                // SingleOrDefault yields null when no collection object exists and throws if there
                // is more than one.
                var cloudDrivesInfo = store.GetObjects<CloudDrivesInfo>().SingleOrDefault();
                if (cloudDrivesInfo == null) return;

                var taskState = new UnmountTaskState()
                {
                    ForceUnmount = forceUnmount,
                    CloudPartUid = cloudDriveInfo.Uid,
                };

                // The task is started on the collection object, with both the drive and the
                // collection passed in the IStorable array.
                TaskExtensions.StartTask(cloudDrivesInfo, store, "Unmount", taskState, false, new IStorable[] { cloudDriveInfo, cloudDrivesInfo });
            }

            CloudDriveUI.Main.UpdateStore();
        }
    }
}
