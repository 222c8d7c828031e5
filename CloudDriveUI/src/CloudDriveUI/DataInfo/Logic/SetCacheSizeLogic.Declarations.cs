using System.Collections.Generic;
using CloudDriveComm.Info.TaskStates;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// The value keys, child validator and list cache of the cache size logic.
	/// </summary>
	internal sealed partial class SetCacheSizeLogic
	{
		private static readonly string DriveNameProperty;
		private static readonly string DriveSizeProperty;
		private static readonly string CacheSizeSelectedProperty;
		private static readonly string CacheTypesProperty;
		private static readonly string CacheTypeSelectedProperty;
		private static readonly string ProportionalCacheValueProperty;

		private SizePickerLogic __CacheSizeLogic;

		private IEnumerable<ulong> CacheSizesValue;

		public sealed partial class SetCacheSizeState
		{
			public SetCacheSizeTaskState TaskState;
		}
	}
}
