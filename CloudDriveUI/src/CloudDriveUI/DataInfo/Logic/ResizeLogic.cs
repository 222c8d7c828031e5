/*
 * Runs the dialog for resizing a mounted cloud drive. It seeds the bound form values from the
 * drive's MountSettings, builds the drive and cache size choices, checks the choices, and turns
 * them into a ResizeState for the resize task. InitializeUI must run with an initial state before
 * the drive and cache size pickers are attached, because their setters hook the per-picker checks.
 * OnChanged then rechecks both pickers after every edit, and the window-level check copies any
 * picker failure up. PieSlices and CacheSizes return the same list object for as long as a freshly
 * built list has equal contents.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using App.Validation2;
using CacheModels;
using CloudDriveComm.Info;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.My.Resources;
using CloudDriveUI.Themes;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Model;
using CloudDriveUI.UI.Parts;

namespace CloudDriveUI.DataInfo.Logic
{
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	internal sealed partial class ResizeLogic : ValidatedControlLogic<ResizeWindow, MountSettings>
	{
		static ResizeLogic()
		{
			// These names are the keys passed to GetValue and AddIfAbsent for each bound value in
			// this window.
			DriveNameProperty = "DriveName";
			DriveSizeSelectedProperty = "DriveSizeSelected";
			CacheSizeSelectedProperty = "CacheSizeSelected";
			CacheTypesProperty = "CacheTypes";
			CacheTypeSelectedProperty = "CacheTypeSelected";
			ProportionalCacheValueProperty = "ProportionalCacheValue";
			MinimumSizeVisibilityProperty = "MinimumSizeVisibility";
			MinimumSizeTextProperty = "MinimumSizeText";
			AdviseManualVolumeResizeVisibilityProperty = "AdviseManualVolumeResizeVisibility";
			DynamicDiskCannotShrinkVisibilityProperty = "DynamicDiskCannotShrinkVisibility";
			VolumeNotResizableVisibilityProperty = "VolumeNotResizableVisibility";
		}

		/// <summary>
		/// Builds two slices: the local cache as a share of the drive, and the cloud remainder. For
		/// example, a 10 GiB cache on a 100 GiB drive gives 0.1 and 0.9. It returns an empty list
		/// when there is no initial state or the pickers are not attached yet.
		/// </summary>
		public IEnumerable<PieSlice> PieSlices
		{
			get
			{
				if (InitialState == null)
					return new List<PieSlice>();

				var SelectedDriveSize = GetValue<ulong?>(DriveSizeSelectedProperty);
				var SelectedCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty);

				if (_DriveSizeLogic == null || _CacheSizeLogic == null)
					return new List<PieSlice>();

				// Both pickers are checked first, so the IsValid tests below reflect the current
				// values rather than stale results.
				_DriveSizeLogic.Validate();
				_CacheSizeLogic.Validate();

				// An invalid or unset value keeps the previous slices. Before the first valid
				// pass, that previous value can still be null.
				if (!SelectedDriveSize.HasValue
						|| !SelectedCacheSize.HasValue
						|| !_DriveSizeLogic.IsValid
						|| !_CacheSizeLogic.IsValid)
					return PieSlicesValue; // Reuse last value if new value invalid.

				var CacheFactor = SelectedCacheSize.Value / (double)SelectedDriveSize.Value;

				var NewPieSlices = new List<PieSlice>();
				NewPieSlices.Add(new PieSlice(
					CacheFactor,
					StaticStyles.ReadMapSliceBrush,
					ResourceUI.General_Local,
					ResourceUI.General_Local + ": " + SelectedCacheSize.Value.ToString("#,0") + " B"));
				NewPieSlices.Add(new PieSlice(
					1 - ((double)SelectedCacheSize.Value / (double)SelectedDriveSize.Value),
					StaticStyles.CloudSliceBrush,
					ResourceUI.General_Cloud,
					ResourceUI.General_Cloud,
					StaticStyles.CloudSliceStrokeBrush));

				// Implement the value cache.
				if (PieSlicesValue == null
						|| !PieSlicesValue.SequenceEqual(NewPieSlices))
					PieSlicesValue = NewPieSlices;

				return PieSlicesValue;
			}
		}

		public IEnumerable<ulong> DriveSizes
		{
			get
			{
				return DriveSizesValue;
			}
		}

		public IEnumerable<ulong> CacheSizes
		{
			get
			{
				// The offered cache sizes are 0, then 1 to 10 GiB, then 100 to 500 GiB in steps of
				// 100. Each loop stops at the first size above the drive. For example, a 5 GiB
				// drive gives 0 and 1 to 5 GiB, and the second loop breaks at once. An unset drive
				// size counts as 0 and yields only 0.
				var SelectedDriveSize = GetValue<ulong?>(DriveSizeSelectedProperty);
				if (!SelectedDriveSize.HasValue) SelectedDriveSize = 0;

				var NewCacheSizes = new List<ulong>();

				NewCacheSizes.Add(0);
				for (var i = 1UL; i <= 10UL; i++)
				{
					var NewItem = 1024UL * 1024UL * 1024UL * i;
					if (NewItem > SelectedDriveSize)
						break;
					else
						NewCacheSizes.Add(NewItem);
				}
				for (var i = 100UL; i <= 500UL; i += 100UL)
				{
					var NewItem = 1024UL * 1024UL * 1024UL * i;
					if (NewItem > SelectedDriveSize)
						break;
					else
						NewCacheSizes.Add(NewItem);
				}

				// Implement the Value cache
				if (CacheSizesValue == null
						|| !CacheSizesValue.SequenceEqual(NewCacheSizes))
					CacheSizesValue = NewCacheSizes;

				return CacheSizesValue;
			}
		}

		public Visibility ProportionalCacheVisibility
		{
			get
			{
				// The stored selection is the localized display string, so the comparison is made
				// against the same resource text.
				if (GetValue<string>(CacheTypeSelectedProperty) == ResourceUI.CacheTypes_Proportional)
					return Visibility.Visible;
				else
					return Visibility.Collapsed;
			}
		}
		public string ProportionalCacheWriteText
		{
			get
			{
				// The slider holds the write share from 0 to 1, shown as a rounded percent. For
				// example, 0.3 gives "Write 30%" here and "Read 70%" below. The checked cast
				// throws if the scaled value does not fit an int.
				var Value = GetValue<double>(ProportionalCacheValueProperty);

				return "Write " + checked((int)Math.Round(Value * 100)).ToString() + "%";
			}
		}
		public string ProportionalCacheReadText
		{
			get
			{
				var Value = 1 - GetValue<double>(ProportionalCacheValueProperty);

				return "Read " + checked((int)Math.Round(Value * 100)).ToString() + "%";
			}
		}

		public string CacheTypeTooltip
		{
			get
			{
				// A selection that matches none of the three resource strings gets "?" as its
				// tooltip.
				var CacheType = GetValue<string>(CacheTypeSelectedProperty);
				if (CacheType == ResourceUI.CacheTypes_Expandable)
					return ResourceUI.CacheTypes_ExpandableTooltip;

				if (CacheType == ResourceUI.CacheTypes_Fixed)
					return ResourceUI.CacheTypes_FixedTooltip;

				if (CacheType == ResourceUI.CacheTypes_Proportional)
					return ResourceUI.CacheTypes_ProportionalTooltip;

				return "?";
			}
		}

		/// <summary>
		/// Setting this detaches the handler from the old picker before attaching it to the new
		/// one, so reassigning does not stack subscriptions. Synchronized locks on this instance
		/// during the swap.
		/// </summary>
		private SizePickerLogic _DriveSizeLogic
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> Handler = _DriveSizeLogic_ValidateWeak;

				if (__DriveSizeLogic != null)
				{
					__DriveSizeLogic.ValidateWeak -= Handler;
				}

				__DriveSizeLogic = value;

				if (__DriveSizeLogic != null)
				{
					__DriveSizeLogic.ValidateWeak += Handler;
				}
			}
			get
			{
				return __DriveSizeLogic;
			}
		}

		private SizePickerLogic _CacheSizeLogic
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> Handler = _CacheSizeLogic_ValidateWeak;

				if (__CacheSizeLogic != null)
				{
					__CacheSizeLogic.ValidateWeak -= Handler;
				}

				__CacheSizeLogic = value;

				if (__CacheSizeLogic != null)
				{
					__CacheSizeLogic.ValidateWeak += Handler;
				}
			}
			get
			{
				return __CacheSizeLogic;
			}
		}

		/// <summary>
		/// The checks run in order and the first failure sets the reason. With a 100 GiB drive that
		/// may shrink by 30 GiB, anything under 70 GiB fails the shrink check before the general
		/// minimum size is tested. The checked subtraction relies on InitializeUI having capped the
		/// shrink amount at the drive size.
		/// </summary>
		private void _DriveSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e)
		{
			var NewDriveSize = GetValue<ulong?>(DriveSizeSelectedProperty);

			if (!NewDriveSize.HasValue)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_InvalidDriveSize;
			}
			else if (NewDriveSize.Value > CreateLogic.MaximumDriveSize)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooLarge;
			}
			else if (NewDriveSize.Value < InitialState.CloudDrive.Size && InitialState.ShrinkSize.MaximumShrinkSize == 0)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Resize_NoShrinkPossible;
			}
			else if (NewDriveSize.Value < checked(InitialState.CloudDrive.Size - InitialState.ShrinkSize.MaximumShrinkSize))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = string.Format(
					ResourceUI.Resize_ShrinkSize,
					new CoveUtil.Info.DataSizeInfo(checked(InitialState.CloudDrive.Size - InitialState.ShrinkSize.MaximumShrinkSize)));
			}
			else if (NewDriveSize.Value < CreateLogic.MinimumDriveSize)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooSmall;
			}
			else if (NewDriveSize.Value < InitialState.CloudDrive.BlockSize)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooSmall;
			}
		}

		/// <summary>
		/// Only a missing cache size or a cache larger than the drive fails. When the drive size is
		/// unset, only the missing-cache test applies.
		/// </summary>
		private void _CacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e)
		{
			var NewDriveSize = GetValue<ulong?>(DriveSizeSelectedProperty);

			var NewCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty);

			if (!NewCacheSize.HasValue)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_InvalidCacheSize;
			}
			else if (NewDriveSize.HasValue && NewCacheSize.Value > NewDriveSize.Value)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_CacheLargerThanSize;
			}
		}

		public ResizeLogic()
		{
			// Hooks the window-level check that turns picker failures into this form's result.
			ValidateWeak += ResizeLogic_ValidateWeak;
		}

		public ResizeLogic(MountSettings InitialState)
			: base(InitialState)
		{
			ValidateWeak += ResizeLogic_ValidateWeak;
		}

		/// <summary>
		/// AddIfAbsent leaves any value that is already present, so the defaults below only fill
		/// gaps.
		/// </summary>
		protected override void InitializeUI()
		{
			if (InitialState != null)
			{
				var State = InitialState;

				// Enforce maximum shrink amount on resize
				if (State.ShrinkSize.MaximumShrinkSize > State.CloudDrive.Size)
				{
					// Capping keeps the later checked subtractions of the shrink amount from the
					// size from underflowing.
					State.ShrinkSize.MaximumShrinkSize = State.CloudDrive.Size;
				}

				AddIfAbsent<string>(DriveNameProperty, State.MountedDriveName);
				AddIfAbsent<ulong>(DriveSizeSelectedProperty, State.CloudDrive.Size);

				AddIfAbsent<string[]>(CacheTypesProperty, new string[] { ResourceUI.CacheTypes_Expandable, ResourceUI.CacheTypes_Fixed, ResourceUI.CacheTypes_Proportional });

				var CloudDrive = new CacheConfiguration(InitialState.CloudDrive);

				// The saved cache mode picks the selected type and the starting cache size.
				// Expandable starts from ReadCacheSize, while Fixed and Proportional start from
				// TotalCacheSize.
				switch (CloudDrive.CacheType)
				{
					case CacheConfiguration.CacheMode.Expandable:
						AddIfAbsent<string>(CacheTypeSelectedProperty, ResourceUI.CacheTypes_Expandable);
						AddIfAbsent<double>(ProportionalCacheValueProperty, 0.5);
						AddIfAbsent<ulong>(CacheSizeSelectedProperty, CloudDrive.ReadCacheSize);
						break;
					case CacheConfiguration.CacheMode.Fixed:
						AddIfAbsent<string>(CacheTypeSelectedProperty, ResourceUI.CacheTypes_Fixed);
						AddIfAbsent<double>(ProportionalCacheValueProperty, 0.5);
						AddIfAbsent<ulong>(CacheSizeSelectedProperty, CloudDrive.TotalCacheSize.Value);
						break;
					case CacheConfiguration.CacheMode.Proportional:
						AddIfAbsent<string>(CacheTypeSelectedProperty, ResourceUI.CacheTypes_Proportional);
						// The slider value is the write share of the total cache. For example, 3
						// GiB write of 10 GiB total gives 0.3. A zero total starts at an even 50/50.
						AddIfAbsent<double>(ProportionalCacheValueProperty, CloudDrive.TotalCacheSize.Value == 0 ? 0.5 : (double)CloudDrive.WriteCacheSize.Value / (double)CloudDrive.TotalCacheSize.Value);
						AddIfAbsent<ulong>(CacheSizeSelectedProperty, CloudDrive.TotalCacheSize.Value);
						break;
				}

				ShrinkSizeInfo ShrinkSize = State.ShrinkSize;
				State = null;

				if (ShrinkSize.AdviseManualVolumeResize)
				{
					AddIfAbsent<Visibility>(AdviseManualVolumeResizeVisibilityProperty, Visibility.Visible);
				}
				if (ShrinkSize.DynamicDiskCannotShrink)
				{
					AddIfAbsent<Visibility>(DynamicDiskCannotShrinkVisibilityProperty, Visibility.Visible);
				}
				if (ShrinkSize.VolumeNotResizable)
				{
					AddIfAbsent<Visibility>(VolumeNotResizableVisibilityProperty, Visibility.Visible);
				}
				if (ShrinkSize.MaximumShrinkSize > 0)
				{
					// This floor of 134217728 bytes affects only the minimum shown to the user.
					// The drive-size check uses MinimumDriveSize instead.
					ulong MinimumSize = checked(InitialState.CloudDrive.Size - ShrinkSize.MaximumShrinkSize);
					// Make sure we enforce some sort of minimum size
					if (MinimumSize < 134217728UL) MinimumSize = 134217728UL;

					AddIfAbsent<Visibility>(MinimumSizeVisibilityProperty, Visibility.Visible);
					AddIfAbsent<string>(MinimumSizeTextProperty, string.Format(
						ResourceUI.Resize_ShrinkSize,
						new CoveUtil.Info.DataSizeInfo(MinimumSize)));
				}

				// Drive size choices are 1 to 10 GiB, 100 to 900 GiB, then 1 to 10 TiB. Sizes
				// below the allowed minimum are skipped with continue. For example, a 200 GiB
				// drive that may shrink by 150 GiB has a 50 GiB minimum, so the list starts at 100
				// GiB. The current size is not added unless it matches one of these steps.
				ulong MinimumSizeToBeUsed = checked(InitialState.CloudDrive.Size - InitialState.ShrinkSize.MaximumShrinkSize);

				var NewDriveSizes = new List<ulong>();
				for (var i = 1UL; i <= 10UL; i++)
				{
					var NewItem = 1024UL * 1024UL * 1024UL * i;
					if (NewItem < MinimumSizeToBeUsed)
						continue;
					else
						NewDriveSizes.Add(NewItem);
				}
				for (var i = 100UL; i <= 900UL; i += 100UL)
				{
					var NewItem = 1024UL * 1024UL * 1024UL * i;
					if (NewItem < MinimumSizeToBeUsed)
						continue;
					else
						NewDriveSizes.Add(NewItem);
				}
				for (var i = 1UL; i <= 10UL; i++)
				{
					var NewItem = 1024UL * 1024UL * 1024UL * 1024UL * i;
					if (NewItem < MinimumSizeToBeUsed)
						continue;
					else
						NewDriveSizes.Add(NewItem);
				}
				DriveSizesValue = NewDriveSizes;

				// The pickers are attached last, after all values exist, because their setters
				// subscribe the checks that read those values.
				_DriveSizeLogic = Control.SizePickerDriveSize.Logic;
				_CacheSizeLogic = Control.SizePickerCacheSize.Logic;
			}
		}

		/// <summary>
		/// When both pickers fail, the drive reason overwrites the cache reason. If the pickers are
		/// not attached, the form is invalid with no reason set.
		/// </summary>
		private void ResizeLogic_ValidateWeak(object sender, ValidatedControlLogic<ResizeWindow, MountSettings>.ValidateEventArgs e)
		{
			if (_CacheSizeLogic != null && _DriveSizeLogic != null)
			{
				if (!_CacheSizeLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _CacheSizeLogic.InvalidReason;
				}
				if (!_DriveSizeLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _DriveSizeLogic.InvalidReason;
				}
			}
			else
			{
				e.Result.IsValid = false;
			}
		}

		/// <summary>
		/// Expects valid selections, because .Value on an unset size throws. Expandable leaves the
		/// write map unbounded, and Fixed bounds it to the cache size. Proportional splits the
		/// cache by the slider: 10737418240 bytes at 0.3 gives a 3221225472-byte write map and
		/// 7516192768 for reading, which sum back to the total. An unmatched type leaves the cache
		/// fields at their defaults.
		/// </summary>
		public ResizeState GetState()
		{
			var State = new ResizeState();
			State.TaskState.DriveName = InitialState.MountedDriveName;
			State.TaskState.NewSize = GetValue<ulong?>(DriveSizeSelectedProperty).Value;
			var CacheType = GetValue<string>(CacheTypeSelectedProperty);
			if (CacheType == ResourceUI.CacheTypes_Expandable)
			{
				State.TaskState.WriteCacheFixed = false;
				State.TaskState.NewCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
				State.TaskState.WriteMapMaximumSize = ulong.MaxValue;
			}
			else if (CacheType == ResourceUI.CacheTypes_Fixed)
			{
				State.TaskState.WriteCacheFixed = true;
				State.TaskState.NewCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
				State.TaskState.WriteMapMaximumSize = State.TaskState.NewCacheSize;
			}
			else if (CacheType == ResourceUI.CacheTypes_Proportional)
			{
				var ProportionalCacheValue = GetValue<double>(ProportionalCacheValueProperty);
				var CacheSize = Convert.ToDouble(GetValue<ulong?>(CacheSizeSelectedProperty).Value);
				var WriteMapLength = Math.Round(CacheSize * ProportionalCacheValue);
				var ReadMapLength = CacheSize - WriteMapLength;

				State.TaskState.WriteCacheFixed = true;
				State.TaskState.WriteMapMaximumSize = checked((ulong)Math.Round(WriteMapLength));
				State.TaskState.NewCacheSize = checked((ulong)Math.Round(ReadMapLength) + (ulong)Math.Round(WriteMapLength));
			}
			State.TaskState.CloudPartUid = InitialState.CloudDrive.Uid;
			return State;
		}

		protected override void OnChanged()
		{
			base.OnChanged();

			// Rechecking both pickers after any change keeps the cache-versus-drive test current
			// when only the drive size moved.
			if (_DriveSizeLogic != null) _DriveSizeLogic.Validate();
			if (_CacheSizeLogic != null) _CacheSizeLogic.Validate();
		}

		public sealed partial class ResizeState
		{
			public ResizeState()
			{
				// TaskState is created up front, so GetState can set its fields directly.
				this.TaskState = new ResizeTaskState();
			}
		}
	}
}
