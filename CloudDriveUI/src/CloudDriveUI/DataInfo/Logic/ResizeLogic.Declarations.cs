using System.Collections.Generic;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.UI.Model;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// The value keys, child validators and list caches of the resize logic.
	/// </summary>
	internal sealed partial class ResizeLogic
	{
		private static readonly string DriveNameProperty;
		private static readonly string DriveSizeSelectedProperty;
		private static readonly string CacheSizeSelectedProperty;
		private static readonly string CacheTypesProperty;
		private static readonly string CacheTypeSelectedProperty;
		private static readonly string ProportionalCacheValueProperty;
		private static readonly string MinimumSizeVisibilityProperty;
		private static readonly string MinimumSizeTextProperty;
		private static readonly string AdviseManualVolumeResizeVisibilityProperty;
		private static readonly string DynamicDiskCannotShrinkVisibilityProperty;
		private static readonly string VolumeNotResizableVisibilityProperty;

		private SizePickerLogic __DriveSizeLogic;
		private SizePickerLogic __CacheSizeLogic;

		private IEnumerable<PieSlice> PieSlicesValue;
		private IEnumerable<ulong> DriveSizesValue;
		private IEnumerable<ulong> CacheSizesValue;

		public sealed partial class ResizeState
		{
			public ResizeTaskState TaskState;
		}
	}
}
