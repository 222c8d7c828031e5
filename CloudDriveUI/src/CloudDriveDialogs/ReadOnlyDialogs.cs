/*
 * Switches one cloud drive between read-only and writable after the user confirms in a modal task
 * dialog, then starts a "SetReadOnly" task and refreshes the store. ChangeReadOnly chooses which
 * dialog to show from the drive's current IsReadOnly, or from setReadOnly when the caller supplies
 * it. Both dialogs default to Cancel, offer a Force close existing files checkbox preset from
 * force, and learn of a confirmation from a local flag set by the confirming button's handler.
 * SetReadOnlyTask builds a SetReadOnlyTaskState under the store's lock context, starts the task,
 * and calls Main.UpdateStore once the context has been disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
	internal sealed class ReadOnlyDialogs {
		/// <summary>
		/// With setReadOnly null the dialog offers the opposite of the current state, so a drive
		/// whose IsReadOnly is true gets the disable dialog. With setReadOnly true the enable
		/// dialog appears even if the drive is already read-only.
		/// </summary>
		public static void ChangeReadOnly(Guid cloudDriveId, bool? setReadOnly = null, bool force = false) {
			var cloudDrive = Main.Store.GetObjectById(cloudDriveId) as CloudDriveInfo;
			if (cloudDrive == null)
				return;

			// makeWritable picks the dialog: true offers to turn read-only off, false to turn it
			// on.
			bool makeWritable = cloudDrive.IsReadOnly;

			if (setReadOnly.HasValue)
				makeWritable = !setReadOnly.Value;

			if (makeWritable)
				SetReadOnlyFalseTaskDialog(cloudDriveId, force);
			else
				SetReadOnlyTrueTaskDialog(cloudDriveId, force);
		}

		private static void SetReadOnlyTrueTaskDialog(Guid cloudDriveId, bool forceDisableExisting = false) {
			// This becomes true only through the Enable button; Cancel or Escape leave the drive
			// unchanged.
			var setButton = false;

			TaskDialog dialog = new TaskDialog();
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
			dialog.InstructionText = "Enable Read-only";
			dialog.Text = "Read-only cloud drives cannot be written to.";
			dialog.DetailsExpandedText = "Read-only cloud drives can be used to protect your data from accidental or malicious changes.\r\n\r\nCloud drives that are read-only will reject all write requests to the disk, no matter where they come from.";
			dialog.FooterCheckBoxText = "Force close existing files";
			// The caller presets the checkbox, but the user can change it, and the task's Force
			// value comes from its state after Show.
			dialog.FooterCheckBoxChecked = forceDisableExisting;
			dialog.Cancelable = true;

			{
				var tdbSet = new TaskDialogButton("ButtonSet", "&Enable");
				tdbSet.Default = false;
				tdbSet.Click += (object sender, EventArgs args) => { setButton = true; dialog.Close(); };
				dialog.Controls.Add(tdbSet);
				tdbSet = null;

				tdbSet = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				tdbSet.Default = true;
				tdbSet.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(tdbSet);
				tdbSet = null;
			}

			// Blocks until the dialog is closed.
			dialog.Show();

			if (setButton) {
				// GetValueOrDefault turns a null checkbox state into false, which means existing
				// files are not force-closed.
				SetReadOnlyTask(cloudDriveId, true, dialog.FooterCheckBoxChecked.GetValueOrDefault());
			}
		}

		private static void SetReadOnlyFalseTaskDialog(Guid cloudDriveId, bool forceDisableExisting = false) {
			var setButton = false;

			TaskDialog dialog = new TaskDialog();
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.Hide;
			dialog.InstructionText = "Disable Read-only";
			dialog.Text = "Writable drives can be modified.";
			dialog.FooterCheckBoxText = "Force close existing files";
			dialog.FooterCheckBoxChecked = forceDisableExisting;
			dialog.Cancelable = true;

			{
				var tdbSet = new TaskDialogButton("ButtonSet", "&Disable");
				tdbSet.Default = false;
				tdbSet.Click += (object sender, EventArgs args) => { setButton = true; dialog.Close(); };
				dialog.Controls.Add(tdbSet);
				tdbSet = null;

				tdbSet = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				tdbSet.Default = true;
				tdbSet.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(tdbSet);
				tdbSet = null;
			}

			dialog.Show();

			if (setButton) {
				SetReadOnlyTask(cloudDriveId, false, dialog.FooterCheckBoxChecked.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Returns from inside the using block when the drive is missing, so UpdateStore is reached
		/// only after a task has been started.
		/// </summary>
		private static void SetReadOnlyTask(Guid cloudDriveId, bool readOnly, bool force) {
			Store store = Main.Store;
			using (DisposableContext context = store.UsingLockContext()) {
				CloudDriveInfo src = store.GetObjectById(cloudDriveId) as CloudDriveInfo;
				if (src == null)
					return;

				var setReadOnlyState = new SetReadOnlyTaskState {
					DriveName = src.GetName(store),
					DriveUid = src.Uid,
					IsReadOnly = readOnly,
					Force = force
				};
				// The drive is the task's source and the only object in the IStorable array.
				TaskExtensions.StartTask(src, store, "SetReadOnly", setReadOnlyState, false, new IStorable[] { src });
			}

			// Runs after the using block has disposed the lock context.
			Main.UpdateStore(false);
		}
	}
}
