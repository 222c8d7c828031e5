/*
 * Offers to assign or remove the drive letter of one cloud drive through modal task dialogs and,
 * on confirmation, starts a "ModifyDrive" task. ChangeDriveLetter resolves the drive in
 * Main.Store, returns if it is missing, and opens either the assign dialog or the remove dialog.
 * Both dialogs make Cancel the default button and learn of a confirmation from a local flag that
 * the confirming button's click handler sets. The remove dialog also has a Force remove checkbox,
 * preset from the caller, whose final state is passed into the task. ModifyDriveMountTask builds a
 * ModifyDriveTaskState under the store's lock context and hands it to TaskExtensions.StartTask.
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
	internal sealed class DriveLetterDialogs {
		/// <summary>
		/// forceUnassign only presets the remove dialog's checkbox and has no effect when assign is
		/// true.
		/// </summary>
		public static void ChangeDriveLetter(Guid cloudDriveId, bool assign, bool forceUnassign = false) {
			var cloudDrive = Main.Store.GetObjectById(cloudDriveId) as CloudDriveInfo;
			if (cloudDrive == null)
				return;

			if (assign)
				ModifyDriveMountTaskDialogAssign(cloudDriveId);
			else
				ModifyDriveMountTaskDialogUnassign(cloudDriveId, forceUnassign);
		}

		private static void ModifyDriveMountTaskDialogAssign(Guid cloudDriveId) {
			// This stays false on Cancel or Escape, so no task is started.
			var assignButton = false;

			TaskDialog dialog = new TaskDialog();
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
			dialog.InstructionText = "Assign Drive Letter";
			dialog.Text = "Assign a drive letter to your cloud drive.";
			dialog.DetailsExpandedText = "Assigning a drive letter to your cloud drive makes it visible to Windows File Explorer and lets most other Windows applications access its contents.\r\n\r\nSome applications (such as StableBit DrivePool and the StableBit Scanner) can work with your cloud drive even if it doesn't have a drive letter assigned to it.\r\n\r\nWindows has a limited total number of drive letters available. Once all of them are used up, new drives will not have drive letters assigned to them automatically.";
			dialog.Cancelable = true;
			{
				var button = new TaskDialogButton("ButtonAssign", "&Assign");
				button.Default = false;
				button.Click += (object sender, EventArgs args) => { assignButton = true; dialog.Close(); };
				dialog.Controls.Add(button);
				button = null;

				button = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				// With Cancel as the default button, pressing Enter does not assign a letter.
				button.Default = true;
				button.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(button);
				button = null;
			}

			// Show blocks until the dialog closes, so the flag is read only after the user has
			// decided.
			dialog.Show();

			if (assignButton) {
				ModifyDriveMountTask(cloudDriveId, true);
			}
		}

		/// <summary>
		/// The checkbox starts at forceUnassign but the user can change it, and the task receives
		/// the state read after Show, not this parameter.
		/// </summary>
		private static void ModifyDriveMountTaskDialogUnassign(Guid cloudDriveId, bool forceUnassign = false) {
			// Set by the Remove button's handler below.
			var assignButton = false;

			TaskDialog dialog = new TaskDialog();
			dialog.OwnerWindowHandle = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
			dialog.StartupLocation = TaskDialogStartupLocation.CenterOwner;
			dialog.Caption = "StableBit CloudDrive";
			dialog.Icon = TaskDialogStandardIcon.None;
			dialog.ExpansionMode = TaskDialogExpandedDetailsLocation.ExpandContent;
			dialog.InstructionText = "Remove Drive Letter";
			dialog.Text = "Remove the drive letter from your cloud drive.";
			dialog.DetailsExpandedText = "Removing the drive letter from your cloud drive makes it invisible to Windows File Explorer and most other Windows applications.\r\n\r\nSome applications (such as StableBit DrivePool and the StableBit Scanner) can work with your cloud drive even if it doesn't have a drive letter assigned to it.\r\n\r\nWindows has a limited total number of drive letters available. Once all of them are used up, new drives will not have drive letters assigned to them automatically.";
			dialog.FooterCheckBoxText = "Force remove";
			dialog.FooterCheckBoxChecked = forceUnassign;
			dialog.Cancelable = true;

			{
				var button = new TaskDialogButton("ButtonUnassign", "&Remove");
				button.Default = false;
				button.Click += (object sender, EventArgs args) => { assignButton = true; dialog.Close(); };
				dialog.Controls.Add(button);
				button = null;

				button = new TaskDialogButton("ButtonCancel", ResourceUI.DeleteCloudDrive_ButtonCancel);
				button.Default = true;
				button.Click += (object sender, EventArgs args) => { dialog.Close(); };
				dialog.Controls.Add(button);
				button = null;
			}

			dialog.Show();

			if (assignButton) {
				// GetValueOrDefault maps a null checkbox state to false, so an unset box means a
				// normal removal.
				ModifyDriveMountTask(cloudDriveId, false, dialog.FooterCheckBoxChecked.GetValueOrDefault());
			}
		}

		/// <summary>
		/// Looks the drive up again under the lock context; a drive deleted while the dialog was
		/// open yields null here and no task starts.
		/// </summary>
		private static void ModifyDriveMountTask(Guid cloudDriveId, bool assign, bool forceUnassign = false) {
			Store store = Main.Store;
			using (DisposableContext context = store.UsingLockContext()) {
				CloudDriveInfo src = store.GetObjectById(cloudDriveId) as CloudDriveInfo;
				if (src == null)
					return;

				// The name and Uid are copied from the drive at this moment, the action is chosen
				// from assign, and ForceUnassign is set even for an assign, where it can only be
				// false.
				var modifyDriveState = new ModifyDriveTaskState {
					DriveName = src.GetName(store),
					DriveUid = src.Uid,
					ModifyDriveAction = assign ? ModifyDriveTaskState.ModifyDriveActions.AssignDriveLetter : ModifyDriveTaskState.ModifyDriveActions.UnassignDriveLetter,
					ForceUnassign = forceUnassign
				};

				// The drive is the task's source and also the only object in the IStorable array.
				TaskExtensions.StartTask(src, store, "ModifyDrive", modifyDriveState, false, new IStorable[] { src });
			}
		}
	}
}
