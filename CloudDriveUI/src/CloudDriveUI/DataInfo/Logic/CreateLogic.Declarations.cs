using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Model;
using CoveUtil.Info;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// The fields of the drive creation logic and the defaults the dialog opens with.
	/// </summary>
	internal sealed partial class CreateLogic
	{
		private Guid _NewDriveUid;

		private ValidationLogic __NameValidationLogic;
		private SizePickerLogic __DriveSizeLogic;
		private SizePickerLogic __CacheSizeLogic;
		private SizePickerLogic __ChunkCacheSizeLogic;
		private ValidationLogic __ClusterSizeValidationLogic;
		private CheckBox __CheckBoxEncrypt;
		private Button __ButtonEncryptionSettings;

		private IEnumerable<PieSlice> PieSlicesValue;
		private IEnumerable<ulong> DriveSizesValue;
		private IEnumerable<ulong> CacheSizesValue;
		private IEnumerable<BasicVolumeDataInfo> CacheDrivesValue;
		private DataSizeInfo SelectedSectorSizeValue;
		private IEnumerable<DataSizeInfo> ChunkSizesValue;
		private IEnumerable<ulong> ChunkCacheSizesValue;
		private IEnumerable<ulong> MinimumReadUnitSizesValue;
		private IEnumerable<DataSizeInfo> ClusterSizesValue;

		public sealed partial class CreateState
		{
			public CreateCloudPartTaskState TaskState;
		}

		/// <summary>
		/// A new drive starts at 10 GB, NTFS, formatted, with an expandable cache of the
		/// provider's default size and a 10 MB chunk. The child validators are wired last, once
		/// every value they read is set.
		/// </summary>
		protected override void InitializeUI()
		{
			if (InitialState != null)
			{
				var Provider = InitialState.Provider;

				// Drive sizes 1-10 GB, 100-900 GB and 1-10 TB.
				var Sizes = new List<ulong>();
				for (ulong i = 1; i <= 10; i++)
					Sizes.Add(i * 1073741824UL);
				for (ulong i = 100; i <= 900; i += 100)
					Sizes.Add(i * 1073741824UL);
				for (ulong i = 1; i <= 10; i++)
					Sizes.Add(i * 1099511627776UL);
				DriveSizesValue = Sizes;
				AddIfAbsent(DriveSizeSelectedProperty, DefaultDriveSize);

				AddIfAbsent(CacheSizeSelectedProperty, Provider.DefaultCacheSize <= DefaultDriveSize ? Provider.DefaultCacheSize : 0UL);
				AddIfAbsent(CacheTypesProperty, new[] { ResourceUI.CacheTypes_Expandable, ResourceUI.CacheTypes_Fixed, ResourceUI.CacheTypes_Proportional });
				AddIfAbsent(CacheTypeSelectedProperty, ResourceUI.CacheTypes_Expandable);
				AddIfAbsent(ProportionalCacheValueProperty, 0.5);

				AddIfAbsent(EncryptionIsEnabledProperty, false);
				AddIfAbsent(DuplicationIsEnabledProperty, false);
				AddIfAbsent(DuplicationVisibilityProperty, Provider.SupportsDataDuplication ? Visibility.Visible : Visibility.Collapsed);

				// Setting the sector size also fills the cache volumes and picks one.
				var SectorSizes = new[] { new DataSizeInfo(512UL, false), new DataSizeInfo(4096UL, false) };
				AddIfAbsent(SectorSizesProperty, SectorSizes);
				if (SelectedSectorSize == null)
					SelectedSectorSize = SectorSizes.Last();

				var ChunkSizes = new[] { 1UL, 2UL, 5UL, 10UL, 20UL }.Select(M => new DataSizeInfo(M * 1048576UL, false)).ToArray();
				ChunkSizesValue = ChunkSizes;
				AddIfAbsent(SelectedChunkSizeProperty, ChunkSizes[3]);
				var ChunkSize = GetValue<DataSizeInfo>(SelectedChunkSizeProperty).Size;
				AddIfAbsent(SelectedChunkCacheSizeProperty, Provider.DefaultChunkCacheSize >= ChunkSize ? Provider.DefaultChunkCacheSize : 0UL);

				AddIfAbsent(ChecksumEnabledProperty, true);
				AddIfAbsent(FormatDriveProperty, true);
				AddIfAbsent(FileSystemsProperty, new[] { CreateCloudPartTaskState.FileSystems.NTFS, CreateCloudPartTaskState.FileSystems.ReFS });
				AddIfAbsent(SelectedFileSystemProperty, CreateCloudPartTaskState.FileSystems.NTFS);
				AddIfAbsent(SelectedClusterSizeProperty, ClusterSizes.First());

				_NameValidationLogic = Control.ValidationName.Logic;
				_DriveSizeLogic = Control.SizePickerDriveSize.Logic;
				_CacheSizeLogic = Control.SizePickerCacheSize.Logic;
				_ChunkCacheSizeLogic = Control.SizePickerChunkCacheSize.Logic;
				_ClusterSizeValidationLogic = Control.ValidationClusterSize.Logic;
				_CheckBoxEncrypt = Control.CheckBoxEncrypt;
				_ButtonEncryptionSettings = Control.ButtonEncryptionSettings;
			}
		}
	}
}
