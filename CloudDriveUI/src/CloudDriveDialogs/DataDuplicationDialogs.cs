/*
 * Asks the user, through modal task dialogs, whether to turn data duplication on or off for one
 * cloud drive, and on confirmation starts a "SetDuplication" task for it. ChangeDataDuplication
 * looks the drive up in Main.Store and opens either the enable dialog or the disable dialog. Each
 * dialog learns which button was pressed from a local flag that the button's click handler sets,
 * and reads that flag after Show returns. Disabling adds a second Yes/No warning when the drive's
 * PartialChunkDuplication is false. SetDataDuplication re-reads the drive under the store's lock
 * context and passes a SetDuplicationTaskState to TaskExtensions.StartTask, with a duplication
 * count of 2 when enabling and 1 when disabling.
 */
using System;
using System.Collections.Generic;
using CloudDriveComm.Info;
using CloudDriveUI;
using Main = CloudDriveUI.Main;
using CloudDriveUI.My.Resources;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveComm.Info.TaskStates;
using CoveUtil;
using CoveUtil.OmniStore;
using Microsoft.WindowsAPICodePack.Dialogs;
using CloudDriveComm;

namespace CloudDriveDialogs {
	internal sealed class DataDuplicationDialogs {
		public static void ChangeDataDuplication(Guid cloudDriveId, bool enable) {
			// The `as` cast yields null both for an unknown id and for an object that is not a
			// CloudDriveInfo, and either case returns without showing a dialog.
			CloudDriveInfo cloudDrive = Main.Store.GetObjectById(cloudDriveId) as CloudDriveInfo;
			if (cloudDrive == null)
				return;

			// When disabling, the extra warning is requested only if PartialChunkDuplication is
			// false; with it true, showConfirmFull is false and pressing Disable starts the task
			// at once.
			if (enable)
				EnableDataDuplicationTaskDialog(cloudDriveId);
			else
				DisableDataDuplicationTaskDialog(cloudDriveId, !cloudDrive.PartialChunkDuplication);
		}

		private static void EnableDataDuplicationTaskDialog(Guid cloudDriveId) {
			// Only the Enable button's handler sets this, so closing the dialog with Cancel or
			// Escape changes nothing.
			var confirmed = false;

			var dialog = new TaskDialog();
			// The process's main window is the owner, so CenterOwner below centers the dialog over
			// it.
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
			dialog.InstructionText = ResourceUI.DataDuplication_Enable;

			var text = ResourceUI.DataDuplication_Text + "\r\n" + "\r\n" + ResourceUI.DataDuplication_DetailsText;
			dialog.Text = text;
			dialog.DetailsExpandedText = ResourceUI.DataDuplicationEnable_DetailsText;

			// The checkbox state is read after Show returns and becomes the task's
			// PinnedDataDuplication flag.
			dialog.FooterCheckBoxText = "Duplicate &pinned data only";
			dialog.FooterCheckBoxChecked = false;

			dialog.Cancelable = true;

			{
				var tdButton = new TaskDialogButton("ButtonEnable", "&Enable");
				tdButton.Default = true;
				tdButton.Click += (object sender, EventArgs args) => { confirmed = true; dialog.Close(); };
				dialog.Controls.Add(tdButton);
				tdButton = null;

				tdButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				tdButton.Default = false;
				tdButton.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(tdButton);
				tdButton = null;
			}

			// Show is modal, so the flag and the checkbox are final when they are read below.
			dialog.Show();

			if (confirmed) {
				// GetValueOrDefault turns an unset (null) checkbox into false, which means every
				// chunk is duplicated rather than pinned data only.
				SetDataDuplication(cloudDriveId, 2, dialog.FooterCheckBoxChecked.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Cancel is the default button here, unlike the enable dialog, so pressing Enter does not
		/// disable duplication.
		/// </summary>
		private static void DisableDataDuplicationTaskDialog(Guid cloudDriveId, bool showConfirmFull) {
			var disableButton = false;

			var dialog = new TaskDialog();
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
			dialog.InstructionText = ResourceUI.DataDuplication_Disable;
			dialog.Text = ResourceUI.DataDuplication_Text;
			dialog.DetailsExpandedText = ResourceUI.DataDuplication_DetailsText + "\r\n" + "\r\n" + ResourceUI.DataDuplicationDisable_DetailsText;
			dialog.Cancelable = true;
			{
				var tdButton = new TaskDialogButton("ButtonDisable", "&Disable");
				tdButton.Default = false;
				tdButton.Click += (object sender, EventArgs args) => { disableButton = true; dialog.Close(); };
				dialog.Controls.Add(tdButton);
				tdButton = null;

				tdButton = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				tdButton.Default = true;
				tdButton.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(tdButton);
				tdButton = null;
			}

			dialog.Show();

			if (disableButton) {
				// Short-circuit: when showConfirmFull is false the warning is never shown;
				// otherwise only Yes proceeds, and No leaves duplication on.
				if (!showConfirmFull || DisableDataDuplicationConfirmFullTaskDialog() == TaskDialogResult.Yes)
					SetDataDuplication(cloudDriveId, (uint)1, false);
			}
		}

		/// <summary>
		/// Cancelable is false, so the user must answer with Yes or No, and the result goes
		/// unchanged to the caller.
		/// </summary>
		private static TaskDialogResult DisableDataDuplicationConfirmFullTaskDialog() {
			var yesnodialog = new TaskDialog();
			yesnodialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			yesnodialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			yesnodialog.Caption = "StableBit CloudDrive";
			yesnodialog.Icon = TaskDialogStandardIcon.Warning;
			yesnodialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
			yesnodialog.InstructionText = ResourceUI.General_AreYouSure;
			yesnodialog.Text = ResourceUI.DataDuplication_ConfirmDisableFullText;
			yesnodialog.DetailsExpandedText = ResourceUI.DataDuplication_ConfirmDisableFullDetailsText;
			yesnodialog.StandardButtons = TaskDialogStandardButtons.Yes | TaskDialogStandardButtons.No;
			yesnodialog.Cancelable = false;
			return yesnodialog.Show();
		}

		/// <summary>
		/// The drive is fetched again under the lock context instead of reusing the caller's
		/// lookup, so a drive removed while a dialog was open fails the null check and no task
		/// starts.
		/// </summary>
		private static void SetDataDuplication(Guid cloudDriveId, uint count, bool pinnedData) {
			Store store = Main.Store;
			using (DisposableContext context = store.UsingLockContext()) {
				CloudDriveInfo src = store.GetObjectById(cloudDriveId) as CloudDriveInfo;
				if (src == null)
					return;

				var setDuplicationState = new SetDuplicationTaskState {
					DuplicationCount = count,
					DriveName = src.GetName(store),
					PinnedDataDuplication = pinnedData
				};

				// The drive is both the task's source and the only entry in the IStorable array.
				TaskExtensions.StartTask(src, store, "SetDuplication", setDuplicationState, false, new IStorable[] { src });
			}
		}
	}
}
