/*
 * Exposes a cloud drive's current task activity to the UI as captions, tooltips, enabled flags and
 * visibilities. If no drive is given, it looks at tasks under the first CloudDrivesInfo in the
 * store instead. Nearly every property goes through RunningTaskStatus, which picks the first task
 * in the Running state. Reading RunningTaskStatus also updates the tracked task id and clears the
 * abort and priority flags when that task ends or is replaced. Store watches set up in the
 * constructor, and orientation changes from DriveSelectionBar, raise change notifications so bound
 * values get read again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Microsoft.VisualBasic.CompilerServices;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.Extensions;
using CloudDriveUI.Extensions.Tasks;
using CloudDriveUI.My;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Parts;
using CoveUtil;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore;
using CoveUtil.Tasks.Concurrent.Store;

namespace CloudDriveUI.DataInfo
{
	public sealed class DriveStatusDataInfo : BaseSpecificItemDataInfo<CloudDriveInfo>
	{
		/// <summary>
		/// Id of the running task last seen by RunningTaskStatus, or the default Guid when no task
		/// was running at the last read; a change in id marks a new task.
		/// </summary>
		private Guid runningTaskId;

		/// <summary>
		/// Set by AbortRunningTask so CanAbort turns false at once; cleared by RunningTaskStatus
		/// once the task is gone or a different task is running.
		/// </summary>
		private bool abortRequested;

		/// <summary>
		/// Cleared together with abortRequested, so a checked priority toggle does not carry over
		/// to the next task.
		/// </summary>
		private bool increasePriorityChecked;

		/// <summary>
		/// Looks under the first CloudDrivesInfo even when a drive is set, so the Root properties
		/// report work at that level. Unlike RunningTaskStatus, it takes no lock and changes no
		/// state.
		/// </summary>
		private TaskStatus RunningRootTaskStatus
		{
			get
			{
				CloudDrivesInfo firstObject = base.Store.GetFirstObject<CloudDrivesInfo>(false);
				TaskStatus taskStatus;
				if (firstObject == null)
				{
					taskStatus = null;
				}
				else
				{
					IList<TaskStatus> objects = Main.Store.GetObjects<TaskStatus>(firstObject);
					taskStatus = objects.Where<TaskStatus>((TaskStatus a) => a.TaskRunState == TaskStatus.TaskRunStates.Running).FirstOrDefault<TaskStatus>();
				}
				return taskStatus;
			}
		}

		/// <summary>
		/// The whole lookup runs under the store lock. With no drive it searches tasks under the
		/// first CloudDrivesInfo; otherwise it searches tasks under the drive. It returns null if
		/// that drive has left the store.
		/// </summary>
		private TaskStatus RunningTaskStatus
		{
			get
			{
				TaskStatus runningRootTaskStatus;
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					if (base.Item == null)
					{
						CloudDrivesInfo firstObject = base.Store.GetFirstObject<CloudDrivesInfo>(false);
						if (firstObject == null)
						{
							return null;
						}
						IList<TaskStatus> objects = Main.Store.GetObjects<TaskStatus>(firstObject);
						TaskStatus taskStatus2 = objects.Where<TaskStatus>((TaskStatus a) => a.TaskRunState == TaskStatus.TaskRunStates.Running).FirstOrDefault<TaskStatus>();
						// No task is running, so the abort and priority flags are cleared, with a
						// notification only when an abort was pending. The id is also reset, so a
						// later task with any id counts as new.
						if (taskStatus2 == null)
						{
							if (this.abortRequested)
							{
								this.abortRequested = false;
								this.increasePriorityChecked = false;
								base.RaiseChanged(new string[0]);
							}
							this.runningTaskId = default(Guid);
						}
						else if (taskStatus2.TaskRunStatusId != this.runningTaskId)
						{
							this.abortRequested = false;
							this.increasePriorityChecked = false;
							this.runningTaskId = taskStatus2.TaskRunStatusId;
							base.RaiseChanged(new string[0]);
						}
						runningRootTaskStatus = taskStatus2;
					}
					else
					{
						if (!Main.Store.IsInStore(base.Item))
						{
							return null;
						}
						IList<TaskStatus> objects2 = Main.Store.GetObjects<TaskStatus>(base.Item);
						TaskStatus taskStatus3 = objects2.Where<TaskStatus>((TaskStatus a) => a.TaskRunState == TaskStatus.TaskRunStates.Running).FirstOrDefault<TaskStatus>();
						// Same bookkeeping as the branch above, applied to the drive's own tasks.
						if (taskStatus3 == null)
						{
							if (this.abortRequested)
							{
								this.abortRequested = false;
								this.increasePriorityChecked = false;
								base.RaiseChanged(new string[0]);
							}
							this.runningTaskId = default(Guid);
						}
						else if (taskStatus3.TaskRunStatusId != this.runningTaskId)
						{
							this.abortRequested = false;
							this.increasePriorityChecked = false;
							this.runningTaskId = taskStatus3.TaskRunStatusId;
							base.RaiseChanged(new string[0]);
						}
						runningRootTaskStatus = taskStatus3;
					}
				}
				return runningRootTaskStatus;
			}
		}

		public string Caption
		{
			get
			{
				string text;
				// If no task is running this returns the plain status text. Otherwise the task
				// name chooses a localized verb, and unknown names fall back to the generic
				// working text.
				TaskStatus runningTaskStatus = this.RunningTaskStatus;
				if (runningTaskStatus == null)
				{
					text = ResourceUI.DriveStatusDataInfo_Status;
				}
				else
				{
					string text2 = "";
					switch (runningTaskStatus.TaskName)
					{
					case "DeleteCloudDrive":
						text2 = ResourceUI.DriveStatusDataInfo_Deleting;
						break;
					case "Resize":
						text2 = ResourceUI.DriveStatusDataInfo_Resizing;
						break;
					case "Cleanup":
						text2 = ResourceUI.DriveStatusDataInfo_CleaningUp;
						break;
					case "LogOut":
						text2 = ResourceUI.DriveStatusDataInfo_LoggingOut;
						break;
					case "Mount":
						// Base.Item is read without a null check here, so this case expects a
						// drive to be set.
						if (base.Item.UnsafeRecovering)
						{
							text2 = ResourceUI.DriveStatusDataInfo_Recovering;
						}
						else
						{
							text2 = ResourceUI.DriveStatusDataInfo_Mounting;
						}
						break;
					case "RetryMount":
						text2 = ResourceUI.DriveStatusDataInfo_Mounting;
						break;
					case "PinDiskMetadata":
						string taskStatus = runningTaskStatus.TaskStatus;
						// Pinning shows the task's own status text when it has one, so its
						// sub-steps appear in the caption.
						text2 = ((taskStatus == null) ? ResourceUI.DriveStatusDataInfo_PinningData : taskStatus);
						break;
					case "Destroy":
						text2 = ResourceUI.DriveStatusDataInfo_Destroying;
						break;
					case "Formatting":
						text2 = ResourceUI.DriveStatusDataInfo_Formatting;
						break;
					case "VerifyData":
						text2 = ResourceUI.DriveStatusDataInfo_VerifyingData;
						break;
					case "ModifyDrive":
						ModifyDriveTaskState.ModifyDriveActions modifyDriveAction = (runningTaskStatus.TaskWorkState as ModifyDriveTaskState).ModifyDriveAction;
						switch (modifyDriveAction)
						{
						case ModifyDriveTaskState.ModifyDriveActions.AssignDriveLetter:
							text2 = ResourceUI.DriveStatusDataInfo_AssigningDriveLetter;
							break;
						case ModifyDriveTaskState.ModifyDriveActions.UnassignDriveLetter:
							text2 = ResourceUI.DriveStatusDataInfo_UnassigningDriveLetter;
							break;
						}
						break;
					case "ReauthorizeMount":
					case "Reauthorize":
						text2 = ResourceUI.DriveStatusDataInfo_Authorizing;
						break;
					case "Unlock":
						text2 = ResourceUI.DriveStatusDataInfo_Unlocking;
						break;
					case "SetReadOnly":
						text2 = ResourceUI.DriveStatusDataInfo_SettingReadOnly;
						break;
					case "Connect":
						text2 = ResourceUI.DriveStatusDataInfo_Connecting;
						break;
					case "Rename":
						text2 = ResourceUI.DriveStatusDataInfo_Renaming;
						break;
					case "SetDuplication":
						text2 = ResourceUI.DriveStatusDataInfo_SettingDuplication;
						break;
					case "Unmount":
						text2 = ResourceUI.DriveStatusDataInfo_Unmounting;
						break;
					case "ValidateLogins":
						text2 = ResourceUI.DriveStatusDataInfo_Connecting;
						break;
					case "CreateCloudPart":
						text2 = ResourceUI.DriveStatusDataInfo_Creating;
						break;
					default:
						text2 = ResourceUI.DriveStatusDataInfo_Working;
						break;
					}
					// TaskProgress is treated as a fraction: 0.425 gives " (42.5%)". A progress of
					// exactly 0 adds no suffix.
					if (runningTaskStatus.TaskProgress > 0.0)
					{
						text2 += string.Format(" ({0:0.0}%)", 100.0 * runningTaskStatus.TaskProgress);
					}
					text = text2;
				}
				return text;
			}
		}

		public bool IsWorking
		{
			get
			{
				return this.RunningTaskStatus != null;
			}
		}

		public bool IsNotWorking
		{
			get
			{
				return this.RunningTaskStatus == null;
			}
		}

		public bool IsRootWorking
		{
			get
			{
				return this.RunningRootTaskStatus != null;
			}
		}

		public bool IsRootNotWorking
		{
			get
			{
				return this.RunningRootTaskStatus == null;
			}
		}

		public Visibility TaskRunVisibility
		{
			get
			{
				// Hidden rather than Collapsed, so the control still takes up its layout space
				// while a task runs.
				return (this.RunningTaskStatus == null) ? Visibility.Visible : Visibility.Hidden;
			}
		}

		public bool BackgroundTaskRunIsEnabled
		{
			get
			{
				bool result;
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					if (this.RunningTaskStatus == null)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
				return result;
			}
		}

		public bool TaskRunIsEnabled
		{
			get
			{
				bool result;
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					// Running PinDiskMetadata or Cleanup tasks still allow other actions.
					// CompareString with false compares the names case-sensitively.
					if (this.RunningTaskStatus != null && Operators.CompareString(this.RunningTaskStatus.TaskName, "PinDiskMetadata", false) != 0 && Operators.CompareString(this.RunningTaskStatus.TaskName, "Cleanup", false) != 0)
					{
						result = false;
					}
					else
					{
						result = true;
					}
				}
				return result;
			}
		}

		public bool RootTaskRunIsEnabled
		{
			get
			{
				// True only when nothing is running, whether on the drive itself or at the
				// CloudDrivesInfo level.
				return this.RunningTaskStatus == null && this.RunningRootTaskStatus == null;
			}
		}

		public string RootTaskBusyToolTip
		{
			get
			{
				string result;
				// Returns null when actions are enabled, so no busy tooltip is shown.
				if (!this.RootTaskRunIsEnabled)
				{
					result = "Please wait, StableBit CloudDrive is busy performing another task...";
				}
				else
				{
					result = null;
				}
				return result;
			}
		}

		public bool CanAbort
		{
			get
			{
				bool result;
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					TaskStatus runningTaskStatus = this.RunningTaskStatus;
					// Once an abort is requested the button stays hidden until RunningTaskStatus
					// sees the task end or change. This stops a second cancel for the same task.
					if (runningTaskStatus == null || this.abortRequested)
					{
						result = false;
					}
					else
					{
						// Only task names in this list can be aborted; any other running task
						// cannot be cancelled from here.
						switch (runningTaskStatus.TaskName)
						{
						case "DeleteCloudDrive":
						case "Cleanup":
						case "PinDiskMetadata":
						case "Destroy":
						case "VerifyData":
						case "ReauthorizeMount":
						case "ModifyDrive":
						case "RefreshProviderCredential":
						case "Reauthorize":
						case "Rename":
						case "SetDuplication":
						case "CreateCloudPart":
						case "Connect":
						case "Unmount":
						case "ValidateLogins":
							result = true;
							break;
						default:
							result = false;
							break;
						}
					}
				}
				return result;
			}
		}

		public Visibility AbortVisibility
		{
			get
			{
				return this.CanAbort ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public bool CanIncreasePriority
		{
			get
			{
				bool result;
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					TaskStatus runningTaskStatus = this.RunningTaskStatus;
					// Reading RunningTaskStatus here may also clear abortRequested before the
					// check on the same line.
					if (runningTaskStatus == null || this.abortRequested)
					{
						result = false;
					}
					else
					{
						result = false;
					}
				}
				return result;
			}
		}

		public Visibility IncreasePriorityVisibility
		{
			get
			{
				return this.CanIncreasePriority ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Plain two-way value; RunningTaskStatus clears it when the tracked task changes or ends.
		/// </summary>
		public bool IncreasePriorityChecked
		{
			get
			{
				return this.increasePriorityChecked;
			}
			set
			{
				this.increasePriorityChecked = value;
			}
		}

		public double StatusValue
		{
			get
			{
				using (DisposableContext disposableContext = base.Store.UsingLockContext(null, null))
				{
					if (base.Item != null)
					{
						Main.Store.IsInStore(base.Item);
					}
				}
				return 1.0;
			}
		}

		public string ToolTip
		{
			get
			{
				string result;
				TaskStatus runningTaskStatus = this.RunningTaskStatus;
				if (runningTaskStatus == null)
				{
					result = null;
				}
				else if (runningTaskStatus.TaskProgress > 0.0)
				{
					result = string.Format("({0:0}%) {1}", 100.0 * runningTaskStatus.TaskProgress, runningTaskStatus.TaskStatus);
				}
				else if (!string.IsNullOrWhiteSpace(runningTaskStatus.TaskStatus))
				{
					result = runningTaskStatus.TaskStatus;
				}
				else
				{
					result = null;
				}
				return result;
			}
		}

		public string VersionText
		{
			get
			{
				return "Version " + MyServices2.Application.Info.Version.ToString();
			}
		}

		public Visibility VerticalUiVisibility
		{
			get
			{
				return DriveSelectionBar.IsVertical ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public Visibility ExpandVisibility
		{
			get
			{
				// There is no expand control without a drive. With a drive it needs the main
				// window to exist, the vertical-only setting to be off and the expand setting to
				// be on. It then follows the bar orientation.
				Visibility result;
				if (base.Item == null)
				{
					result = Visibility.Collapsed;
				}
				else if (MainWindow.Instance != null && !SettingsAccess.Settings.UI_VerticalOnly && Settings.Main.Item.Expand_IsVisible)
				{
					result = this.VerticalUiVisibility;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				return result;
			}
		}

		/// <summary>
		/// Each drive instance also watches CloudDriveInfo, while the drive-less one watches tasks
		/// only. Coalescing merges bursts of store changes into fewer notifications.
		/// </summary>
		public DriveStatusDataInfo(CloudDriveInfo CloudDrive) : base(Main.Store, CloudDrive)
		{
			if (CloudDrive != null)
			{
				base.RegisterWatchType<CloudDriveInfo>(new string[0]);
				base.RegisterWatchType<TaskStatus>(new string[0]);
			}
			else
			{
				base.RegisterWatchType<TaskStatus>(new string[0]);
			}
			base.CoalescePropertyChanges = true;
			// The weak event keeps the static bar from holding this instance alive. Where WPF is
			// absent (Mono) the bar does not load, and there is no orientation to follow.
			try { this.SubscribeOrientationChanged(); } catch (TypeLoadException) { }
		}

		/// <summary>
		/// Kept as a separate method so that loading DriveSelectionBar happens when this call is
		/// compiled. The TypeLoadException is then thrown inside the constructor's try.
		/// </summary>
		private void SubscribeOrientationChanged()
		{
			DriveSelectionBar.OrientationChangedWeak += this.OnOrientationChanged;
		}

		public void AbortRunningTask()
		{
			// Cancellation acts on a snapshot of the store. The running task is read before
			// abortRequested is set, because that read can clear the flag.
			Store store = base.Store.AsSnapshot();
			TaskStatus runningTaskStatus = this.RunningTaskStatus;
			if (runningTaskStatus != null)
			{
				CloudDriveInfo item = base.Item;
				// Cancels by task name on the drive when it is still in the store. Otherwise it
				// cancels at the CloudDrivesInfo level, where the drive-less lookup finds tasks.
				if (item != null && store.IsInStore(item))
				{
					TaskExtensions.CancelTasks(item, store, runningTaskStatus.TaskName);
				}
				else
				{
					CloudDrivesInfo firstObject = store.GetFirstObject<CloudDrivesInfo>(false);
					if (firstObject != null)
					{
						TaskExtensions.CancelTasks(firstObject, store, runningTaskStatus.TaskName);
					}
				}
				// Sets the flag, then refreshes the store, then notifies, so the abort control
				// hides right away instead of waiting for the task to stop.
				this.abortRequested = true;
				Main.UpdateStore(false);
				base.RaiseChanged(new string[0]);
			}
		}

		public void ApplyIncreasePriority(bool increase)
		{
			Store store = base.Store.AsSnapshot();
			CloudDriveInfo item = base.Item;
			// Acts only on a drive that is still in the snapshot, and only while a task runs and
			// CanIncreasePriority allows it.
			if (item != null && store.IsInStore(item))
			{
				TaskStatus runningTaskStatus = this.RunningTaskStatus;
				if (runningTaskStatus != null && this.CanIncreasePriority)
				{
					TaskExtensions.SetTaskPriority(item, store, runningTaskStatus.TaskName, increase);
				}
			}
		}

		private void OnOrientationChanged(object sender, DriveSelectionBar.OrientationChangedEventArgs e)
		{
			// Only these two properties depend on the bar orientation, so only they are raised
			// again.
			base.RaiseChanged(new string[]
			{
				"VerticalUiVisibility",
				"ExpandVisibility"
			});
		}
	}
}
