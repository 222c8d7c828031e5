/*
 * Collects the new-drive dialog's choices and turns them into a task state for creating a cloud
 * drive. The bound values (name, sizes, cache type, sector, chunk and cluster sizes, file system,
 * encryption and duplication flags) are read through GetValue with the string keys declared here.
 * Several list properties (cache sizes, chunk cache sizes, read unit sizes, cluster sizes, cache
 * drives) are rebuilt on every read, but the stored list is only replaced when its contents
 * differ, so bindings keep the same instance. Child validation logics and UI controls are attached
 * through property setters that move event handlers from the old instance to the new one.
 * OnChanged revalidates each attached child, and CreateLogic_ValidateWeak folds their results into
 * this dialog's result. GetState is the final step: it reads the validated values and builds the
 * provider metadata and the task state.
 */
using App.Validation2;
using CloudDriveComm.Info;
using CloudDriveComm.Info.Tags;
using CloudDriveUI.My.Resources;
using CloudDriveUI.UI.Model;
using CoveUtil.Info;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using CloudDriveComm;
using CloudDriveComm.Info.ProviderMetadata;
using CloudDriveComm.Info.TaskStates;
using CloudDriveUI.UI.Parts;
using CloudDriveUI.UI;
using CoveNative.Com;
using CoveNative.Info;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// Drive creation dialog logic.
	/// </summary>
	internal sealed partial class CreateLogic : ValidatedControlLogic<UI.CreateWindow, ProviderState>
	{

		/// <summary>
		/// Both constructors hook the dialog-level validation handler and create a new drive Guid.
		/// That Guid is used as the created drive's CloudPartUid and is also passed to the
		/// encryption key dialog, so both refer to the same drive.
		/// </summary>
		public CreateLogic()
		{
			ValidateWeak += CreateLogic_ValidateWeak;
			_NewDriveUid = Guid.NewGuid();
		}

		public CreateLogic(ProviderState State) : base(State)
		{
			ValidateWeak += CreateLogic_ValidateWeak;
			_NewDriveUid = Guid.NewGuid();
		}

		public sealed partial class CreateState
		{
			/// <summary>
			/// A fresh task state is created here so that GetState can fill its fields directly
			/// without a null check.
			/// </summary>
			public CreateState()
			{
				TaskState = new CreateCloudPartTaskState();
			}
		}

		/// <summary>
		/// Set once in the constructor and never reassigned here, so every use during this dialog's
		/// lifetime sees the same id.
		/// </summary>
		private Guid NewDriveUid
		{
			get
			{
				return _NewDriveUid;
			}
		}

		/// <summary>
		/// Builds the creation request from the current bound values. It assumes validation has
		/// passed: each GetValue&lt;ulong?&gt;(...).Value throws InvalidOperationException when
		/// that value is null. The provider metadata is filled first, then the task state, and the
		/// metadata is serialized into the task state at the end.
		/// </summary>
		public CreateLogic.CreateState GetState()
		{
			var State = new CreateState();
			State.TaskState.ProviderUid = InitialState.Provider.ProviderUid;
			State.TaskState.ProviderSecretUid = InitialState.ProviderSecretUid;

			// The metadata object comes from the provider, so any field not set below keeps that
			// provider's default. KeyType starts as Application and is changed to Hkdf only in the
			// encryption branch.
			var ProviderMetadata = InitialState.CreateProvider.CreateMetadata();
			ProviderMetadata.Name = GetValue<string>(DriveNameProperty);
			ProviderMetadata.BlockSize = (uint)SelectedSectorSize.Size;
			ProviderMetadata.ChunkSize = GetValue<DataSizeInfo>(SelectedChunkSizeProperty).Size;
			ProviderMetadata.KeyType = ProviderMetadataBase.KeyTypes.Application;

			//If the provider is requesting a specific checksum block size, use it when it's smaller than the chunk size.
			if ((InitialState.Provider.ChecksumBlockSize != null))
			{
				// The provider's block size is used only when it is strictly smaller than the
				// chunk size. For example, a 1 MiB provider block with a 10 MiB chunk is used, but
				// a 20 MiB block is not, and the metadata keeps its default.
				if ((InitialState.Provider.ChecksumBlockSize < ProviderMetadata.ChunkSize))
				{
					ProviderMetadata.ChecksumBlockSize = InitialState.Provider.ChecksumBlockSize.Value;
				}
			}

			//Drive checksum settings.
			if (!(GetValue<bool>(UseChecksumProperty) | GetValue<bool>(DuplicationIsEnabledProperty)) & !GetValue<bool>(EncryptionIsEnabledProperty))
			{
				//Neither duplication nor encryption are enabled and ude checksum is false. We don't need any checksums.
				ProviderMetadata.ChecksumAlgorithm = ProviderMetadataBase.ChecksumAlgorithms.None;
			}
			else if ((GetValue<bool>(EncryptionIsEnabledProperty)))
			{
				//We are using encryption.
				ProviderMetadata.ChecksumAlgorithm = ProviderMetadataBase.ChecksumAlgorithms.HkdfSha256;
			}
			else
			{
				//We are not using encryption but checksums are enabled. Just use CRC64.
				ProviderMetadata.ChecksumAlgorithm = ProviderMetadataBase.ChecksumAlgorithms.CRC64;
			}

			// The drive size is read from the same value that was checked by
			// _DriveSizeLogic_ValidateWeak, and it is copied into the task state further down.
			ProviderMetadata.ProviderUid = InitialState.Provider.ProviderUid;
			ProviderMetadata.Size = GetValue<ulong?>(DriveSizeSelectedProperty).Value;
			ProviderMetadata.ChunkCacheSizeHint = GetValue<ulong?>(SelectedChunkCacheSizeProperty).Value;

			// If the selected text matches none of the three cache type resources, no case runs
			// and CacheSize, WriteCacheFixed and WriteMapMaximumSize keep their task-state
			// defaults.
			switch (GetValue<string>(CacheTypeSelectedProperty))
			{
				case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Expandable):
					{
						State.TaskState.CacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
						State.TaskState.WriteCacheFixed = false;
						// An expandable cache caps the write map at ulong.MaxValue, so in this
						// state the only limit is the one given by CacheSize.
						State.TaskState.WriteMapMaximumSize = ulong.MaxValue;
						break;
					}
				case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Fixed):
					{
						State.TaskState.CacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
						State.TaskState.WriteCacheFixed = true;
						// A fixed cache lets the write map grow to the whole cache size.
						State.TaskState.WriteMapMaximumSize = State.TaskState.CacheSize;
						break;
					}
				case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Proportional):
					{
						// The slider value is the write share. For example, a total of 10737418240
						// bytes with a share of 0.25 gives a write size of 2684354560 and a read
						// size of 8053063680, and their sum restores the 10737418240 total.
						var WriteCacheProportion = GetValue<double>(ProportionalCacheValueProperty);
						var TotalCacheSize = GetValue<ulong?>(CacheSizeSelectedProperty).Value;
						var RoundWriteCacheSize = Math.Round(TotalCacheSize * WriteCacheProportion);
						var RoundReadCacheSize = TotalCacheSize - RoundWriteCacheSize;

						State.TaskState.WriteCacheFixed = true;
						State.TaskState.WriteMapMaximumSize = (ulong)Math.Round(RoundWriteCacheSize);
						// CacheSize is the sum of the two rounded parts rather than the selected
						// total, so any rounding difference ends up in the stored total.
						State.TaskState.CacheSize = (ulong)Math.Round(RoundReadCacheSize) + (ulong)Math.Round(RoundWriteCacheSize);
						break;
					}
			}

			// The selected cache drive is not null at this point because CreateLogic_ValidateWeak
			// rejects a null selection first.
			State.TaskState.CloudPartParentPath = GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty).BestAccessPath;
			State.TaskState.CloudPartUid = NewDriveUid;

			State.TaskState.FormatDrive = GetValue<bool>(FormatDriveProperty);
			if (State.TaskState.FormatDrive)
			{
				// The file system is read only when formatting, so an unformatted drive leaves
				// FileSystem at its default.
				State.TaskState.FileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty).Value;
			}
			State.TaskState.Size = ProviderMetadata.Size;
			State.TaskState.ClusterSize = GetValue<DataSizeInfo>(SelectedClusterSizeProperty).Size;

			//Encryption settings
			if ((GetValue<bool>(EncryptionIsEnabledProperty)))
			{
				// The key material, salt and iteration count come from the stored key dialog
				// logic, which _CheckBoxEncrypt_Checked sets when that dialog is accepted.
				CreateKeyLogic.CreateKeyState EncryptionState = GetValue<CreateKeyLogic>(CreateKeyLogicProperty).GetState();
				State.TaskState.EncryptionKeyValidationIV = EncryptionState.ValidationIV;
				State.TaskState.EncryptionKey = EncryptionState.Key;
				State.TaskState.SaveEncryptionKey = EncryptionState.AutoUnlock;
				ProviderMetadata.EncryptionPhraseIterations = EncryptionState.PhraseIterations;
				ProviderMetadata.EncryptionPhraseSalt = EncryptionState.PhraseSalt;
				ProviderMetadata.EncryptionType = EncryptionState.EncryptionType;
				ProviderMetadata.EncryptionAlgorithm = EncryptionState.EncryptionAlgorithm;

				// Inside this branch the condition always holds, because the checksum block above
				// picks HkdfSha256 whenever encryption is enabled.
				if (ProviderMetadata.ChecksumAlgorithm == ProviderMetadataBase.ChecksumAlgorithms.HkdfSha256)
				{
					ProviderMetadata.KeyType = ProviderMetadataBase.KeyTypes.Hkdf;
					// 128 random bytes are generated and then passed through ApplyEntropy, and the
					// result becomes the stored HKDF salt.
					ProviderMetadata.HkdfSalt = CoveUnmanaged.Cng.GenRandom(128);
					ProviderMetadata.HkdfSalt = UI.Parts.MainPart.Instance.Entropy.ApplyEntropy(ProviderMetadata.HkdfSalt);
				}
			}
			//Forced encryption.
			else if (!My.SettingsAccess.Settings.NewDrive_NoForcedEncryption)
			{
				State.TaskState.EncryptionKeyValidationIV = CoveUnmanaged.Cng.GenRandom(16);
				State.TaskState.EncryptionKey = Key.PublicKey;
				State.TaskState.SaveEncryptionKey = false;
				ProviderMetadata.EncryptionType = ProviderMetadataBase.EncryptionTypes.Obfuscate;
				ProviderMetadata.EncryptionAlgorithm = ProviderMetadataBase.EncryptionAlgorithms.Aes256CbcZeroIV;
			}

			//Duplication settings
			if (GetValue<bool>(DuplicationIsEnabledProperty))
			{
				// Duplication sets a fixed count of 2. Without duplication the count keeps the
				// value from CreateMetadata.
				ProviderMetadata.ChunkDuplicationCount = 2;
			}


			//Turn on read/write for new drives
			ProviderMetadata.IsReadOnly = false;

			// Serialize runs last, so any metadata change added below this line would not reach
			// the task state.
			State.TaskState.ProviderMetadataText = ProviderMetadata.Serialize();


			return State;
		}

		#region "Events"

		/// <summary>
		/// The base handler runs first, then each attached child logic is revalidated so that its
		/// IsValid is current before the dialog-level check reads it. Each child may still be null,
		/// so each is checked separately.
		/// </summary>
		protected override void OnChanged()
		{
			base.OnChanged();
			if (_NameValidationLogic != null)
				_NameValidationLogic.Validate();
			if (_DriveSizeLogic != null)
				_DriveSizeLogic.Validate();
			if (_CacheSizeLogic != null)
				_CacheSizeLogic.Validate();
			if (_ChunkCacheSizeLogic != null)
				_ChunkCacheSizeLogic.Validate();
			if (_ClusterSizeValidationLogic != null)
				_ClusterSizeValidationLogic.Validate();
		}

		/// <summary>
		/// A missing cache drive fails at once with its own reason. Otherwise all five child
		/// results are checked in order, and each failure overwrites InvalidReason, so the last
		/// failing check's reason is the one kept. For example, with both an invalid size and a
		/// missing name, the name reason is shown.
		/// </summary>
		private void CreateLogic_ValidateWeak(object sender, ValidateEventArgs e)
		{
			if (GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty) == null)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_NoLocalCacheDrive;
				return;
			}

			if (_DriveSizeLogic != null && _CacheSizeLogic != null && _ChunkCacheSizeLogic != null && _NameValidationLogic != null && _ClusterSizeValidationLogic != null)
			{
				if (!_ClusterSizeValidationLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _ClusterSizeValidationLogic.InvalidReason;
				}

				if (!_DriveSizeLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _DriveSizeLogic.InvalidReason;
				}

				if (!_CacheSizeLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _CacheSizeLogic.InvalidReason;
				}

				if (!_ChunkCacheSizeLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _ChunkCacheSizeLogic.InvalidReason;
				}

				if (!_NameValidationLogic.IsValid)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = _NameValidationLogic.InvalidReason;
				}
				return;
			}

			// While any of the five child logics is still missing, the dialog is invalid and no
			// reason is given.
			e.Result.IsValid = false;
		}


		#endregion

		#region "Properties"



		/// <summary>
		/// These byte limits are used by the validators below. For example, 134217728 is 128 MiB,
		/// the minimum for a formatted drive, and 8589934592 is 8 GiB, the minimum size of a cache
		/// volume.
		/// </summary>
		public static ulong DefaultDriveSize = 10737418240UL;
		public static ulong MaximumDriveSize = 1125899906842624UL;
		public static ulong MinimumDriveSize = 134217728UL;
		public static ulong MaximumNtfsVolumeSize = 281474976710656UL;
		public static ulong MinimumCacheVolumeSize = 8589934592UL;
		public static ulong MaximumChunkCacheSize = 104857600UL;


		/// <summary>
		/// Visible only when the provider returns a settings view. The view is requested again on
		/// each read of this property and of ProviderSettingsContent.
		/// </summary>
		public Visibility ProviderSettingsVisibility
		{
			get
			{
				if ((InitialState == null))
					return Visibility.Collapsed;

				if (InitialState.CreateProvider.CreateSettingsView() != null)
					return Visibility.Visible;

				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// User control to show for provider settings.
		/// </summary>
		public System.Windows.Controls.UserControl ProviderSettingsContent
		{
			get
			{
				if ((InitialState == null))
					return null;

				return InitialState.CreateProvider.CreateSettingsView();
			}
		}


		#endregion

		#region "Drive size and cache size"

		public static readonly string DriveNameProperty = "DriveName";

		/// <summary>
		/// Builds two slices for the pie chart: the local cache share and the rest as cloud. For
		/// example, a 10 GiB drive with a 1 GiB cache gives 0.1 local and 0.9 cloud.
		/// </summary>
		public 
			System.Collections.Generic.IEnumerable<PieSlice> PieSlices
		{
			get
			{
				var Result = new List<PieSlice>();
				var DriveSizeSelected = GetValue<ulong?>(DriveSizeSelectedProperty);
				var CacheSizeSelected = GetValue<ulong?>(CacheSizeSelectedProperty);


				if (_DriveSizeLogic != null && _CacheSizeLogic != null)
				{
					// Validate is called here so that the IsValid checks just below reflect the
					// current sizes, even if OnChanged has not run yet.
					_DriveSizeLogic.Validate();
					_CacheSizeLogic.Validate();

					if (DriveSizeSelected != null && CacheSizeSelected != null && _DriveSizeLogic.IsValid && _CacheSizeLogic.IsValid)
					{
						PieSlice NewSlice = new PieSlice(System.Convert.ToDouble(CacheSizeSelected.Value) / DriveSizeSelected.Value, Themes.StaticStyles.ReadMapSliceBrush, ResourceUI.General_Local, ResourceUI.General_Local + ": " + CacheSizeSelected.Value.ToString("#,0") + " B", null);
						Result.Add(NewSlice);

						NewSlice = new PieSlice(1 - System.Convert.ToDouble(CacheSizeSelected.Value) / DriveSizeSelected.Value, Themes.StaticStyles.CloudSliceBrush, ResourceUI.General_Cloud, ResourceUI.General_Cloud, Themes.StaticStyles.CloudSliceStrokeBrush);
						Result.Add(NewSlice);

						// The stored list is replaced only when the slices differ, which needs
						// PieSlice equality to compare by value.
						if ((PieSlicesValue == null) || !PieSlicesValue.SequenceEqual(Result))
						{
							PieSlicesValue = Result;
						}
						return PieSlicesValue;
					}
					else
					{
						// While either size is missing or invalid, the last valid slices are
						// returned, so the chart keeps its previous state. This is null if no
						// valid state has been seen yet.
						return PieSlicesValue;
					}
				}

				// An empty list is returned until both size logics are attached.
				return Result;
			}
		}

		public System.Collections.Generic.IEnumerable<ulong> DriveSizes
		{
			get
			{
				return DriveSizesValue;
			}
		}

		public static readonly string DriveSizeSelectedProperty = "DriveSizeSelected";

		/// <summary>
		/// Offers a cache size of 0, then 1 to 10 GiB, then 100 to 500 GiB in steps of 100, keeping
		/// only sizes that do not exceed the selected drive size. For example, a 10 GiB drive gives
		/// 0 and 1 to 10 GiB. The provider default is appended if it is missing and fits.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ulong> CacheSizes
		{
			get
			{
				if ((InitialState == null))
				{
					return new ulong[]{
			};
				}

				var DriveSizeSelected = GetValue<ulong?>(DriveSizeSelectedProperty);
				// A null drive size is treated as 0, so only the 0 entry remains, plus the
				// provider default if that is also 0.
				long LocalDriveSize = 0;
				if (DriveSizeSelected != null)
				{
					LocalDriveSize = (long)DriveSizeSelected.Value;
				}
				var Result = new List<ulong>();

				Result.Add(0);

				// i still advances by one each pass, because Interlocked.Increment updates i by
				// reference. The Max call only wraps the increment.
				for (long i = 1, loopTo = 10; i <= loopTo; System.Math.Max(System.Threading.Interlocked.Increment(ref i), i - 1))
				{
					ulong Size = 1073741824UL * (ulong)i;
					if (Size <= (ulong)LocalDriveSize)
					{
						Result.Add(Size);
					}
				}

				for (long i = 100, loopTo1 = 500; i <= loopTo1; i += 100)
				{
					ulong Size = 1073741824UL * (ulong)i;
					if (Size <= (ulong)LocalDriveSize)
					{
						Result.Add(Size);
					}
				}

				// The provider default is appended last rather than inserted in order, so the list
				// is not sorted when this adds an entry.
				if (!Result.Contains(InitialState.Provider.DefaultCacheSize) && (InitialState.Provider.DefaultCacheSize <= (ulong)LocalDriveSize))
				{
					Result.Add((ulong)InitialState.Provider.DefaultCacheSize);
				}

				// The new list replaces the stored one only when its contents change, so an
				// unchanged list keeps the same instance for the binding.
				if ((CacheSizesValue == null) || !CacheSizesValue.SequenceEqual(Result))
				{
					CacheSizesValue = Result;
				}
				return CacheSizesValue;
			}

		}

		public static readonly string CacheSizeSelectedProperty = "CacheSizeSelected";

		public static readonly string CacheTypesProperty = "CacheTypes";

		public static readonly string CacheTypeSelectedProperty = "CacheTypeSelected";

		/// <summary>
		/// The share slider is shown only for the proportional cache type, which is also the only
		/// cache type that reads ProportionalCacheValue in GetState.
		/// </summary>
		public Visibility ProportionalCacheVisibility
		{
			get
			{
				if (string.Equals(GetValue<string>(CacheTypeSelectedProperty), ResourceUI.CacheTypes_Proportional))
				{
					return Visibility.Visible;
				}
				else
				{
					return Visibility.Collapsed;
				}
			}
		}

		public static readonly string ProportionalCacheValueProperty = "ProportionalCacheValue";

		public string ProportionalCacheWriteText
		{
			get
			{
				double WriteProportion = GetValue<double>(ProportionalCacheValueProperty);
				// For example, a value of 0.25 shows "Write 25%", and ProportionalCacheReadText
				// then shows "Read 75%". The checked cast throws OverflowException if the rounded
				// value is outside the int range.
				return "Write " + checked((int)Math.Round(WriteProportion * 100)).ToString() + "%";
			}
		}

		public string ProportionalCacheReadText
		{
			get
			{
				double ReadProportion = 1 - GetValue<double>(ProportionalCacheValueProperty);
				return "Read " + checked((int)Math.Round(ReadProportion * 100)).ToString() + "%";
			}
		}

		/// <summary>
		/// Returns "?" when no cache type is selected or the selected text matches none of the
		/// three resource names.
		/// </summary>
		public string CacheTypeTooltip
		{
			get
			{
				switch (GetValue<string>(CacheTypeSelectedProperty))
				{
					case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Expandable):
						{
							return ResourceUI.CacheTypes_ExpandableTooltip;
						}
					case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Fixed):
						{
							return ResourceUI.CacheTypes_FixedTooltip;
						}
					case string CacheType when string.Equals(CacheType, ResourceUI.CacheTypes_Proportional):
						{
							return ResourceUI.CacheTypes_ProportionalTooltip;
						}
					default:
						{
							return "?";
						}
				}
			}
		}



		public static readonly string EncryptionIsEnabledProperty = "EncryptionIsEnabled";
		public static readonly string CreateKeyLogicProperty = "CreateKeyLogic";

		public static readonly string DuplicationIsEnabledProperty = "DuplicationIsEnabled";
		public static readonly string DuplicationVisibilityProperty = "DuplicationVisibility";



		/// <summary>
		/// This setter and the similar ones below detach the handler from the previous instance
		/// before attaching it to the new one. Replacing an instance therefore never leaves a
		/// handler on the old one. Synchronized makes each setter hold a lock on this instance
		/// while it runs.
		/// </summary>
		private ValidationLogic _NameValidationLogic
		{
			get
			{
				return __NameValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__NameValidationLogic != null)
				{
					__NameValidationLogic.ValidateWeak -= _NameValidationLogic_ValidateWeak;
				}
				__NameValidationLogic = value;
				if (__NameValidationLogic != null)
				{
					__NameValidationLogic.ValidateWeak += _NameValidationLogic_ValidateWeak;
				}
			}
		}

		private SizePickerLogic _DriveSizeLogic
		{
			get
			{
				return __DriveSizeLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__DriveSizeLogic != null)
				{
					__DriveSizeLogic.ValidateWeak -= _DriveSizeLogic_ValidateWeak;
				}
				__DriveSizeLogic = value;
				if (__DriveSizeLogic != null)
				{
					__DriveSizeLogic.ValidateWeak += _DriveSizeLogic_ValidateWeak;
				}
			}
		}

		private SizePickerLogic _CacheSizeLogic
		{
			get
			{
				return __CacheSizeLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__CacheSizeLogic != null)
				{
					__CacheSizeLogic.ValidateWeak -= _CacheSizeLogic_ValidateWeak;
				}
				__CacheSizeLogic = value;
				if (__CacheSizeLogic != null)
				{
					__CacheSizeLogic.ValidateWeak += _CacheSizeLogic_ValidateWeak;
				}
			}
		}

		/// <summary>
		/// A name is required only when encryption is enabled. Without encryption, a blank name
		/// passes this check.
		/// </summary>
		private void _NameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool>(EncryptionIsEnabledProperty) && string.IsNullOrWhiteSpace(GetValue<string>(DriveNameProperty)))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_NameRequired;
			}
		}

		/// <summary>
		/// The checks run in order and stop at the first failure. The order is: no size, above
		/// MaximumDriveSize, NTFS format above MaximumNtfsVolumeSize, formatted drive below
		/// MinimumDriveSize, and any drive smaller than one sector. For example, 100 MB with
		/// formatting on fails as too small.
		/// </summary>
		private void _DriveSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.SizeSelector, object>.ValidateEventArgs e)
		{
			var SelectedSize = GetValue<ulong?>(DriveSizeSelectedProperty);
			if ((SelectedSize == null))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_InvalidDriveSize;
				return;
			}

			if (SelectedSize.Value > MaximumDriveSize)
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooLarge;
				return;
			}

			if ((SelectedSize.Value > MaximumNtfsVolumeSize) && GetValue<bool>(FormatDriveProperty))
			{
				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				if (SelectedFileSystem.Value == CreateCloudPartTaskState.FileSystems.NTFS)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooLargeForVolume;
					return;
				}
			}

			if (GetValue<bool>(FormatDriveProperty) && (SelectedSize.Value < MinimumDriveSize))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooSmall;
				return;
			}

			if ((SelectedSize.Value < SelectedSectorSize.Size))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_DriveSizeTooSmall;
				return;
			}
		}

		/// <summary>
		/// A cache size of 0 is valid here. The comparison with the drive size is skipped while no
		/// drive size is selected, so any cache size passes at that point.
		/// </summary>
		private void _CacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.SizeSelector, object>.ValidateEventArgs e)
		{
			ulong? DriveSizeSelected = GetValue<ulong?>(DriveSizeSelectedProperty);

			var SelectedSize = GetValue<ulong?>(CacheSizeSelectedProperty);
			//Check the most basic validations.
			if ((SelectedSize == null))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_InvalidCacheSize;
				return;
			}

			//Check that we're not validating this against an empty drive size
			if ((DriveSizeSelected != null))
			{
				if (SelectedSize.Value > DriveSizeSelected.Value)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = ResourceUI.Create_CacheLargerThanSize;
				}
			}
		}

		/// <summary>
		/// Simply mirrors the encryption flag, so the encryption settings are enabled only while
		/// encryption is on.
		/// </summary>
		public bool EncryptionSettingsEnabled
		{
			get
			{
				return GetValue<bool>(EncryptionIsEnabledProperty);
			}
		}

		private System.Windows.Controls.CheckBox _CheckBoxEncrypt
		{
			get
			{
				return __CheckBoxEncrypt;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__CheckBoxEncrypt != null)
				{
					__CheckBoxEncrypt.Checked -= _CheckBoxEncrypt_Checked;
					__CheckBoxEncrypt.Unchecked -= _CheckBoxEncrypt_Unchecked;
				}
				__CheckBoxEncrypt = value;
				if (__CheckBoxEncrypt != null)
				{
					__CheckBoxEncrypt.Checked += _CheckBoxEncrypt_Checked;
					__CheckBoxEncrypt.Unchecked += _CheckBoxEncrypt_Unchecked;
				}
			}
		}

		/// <summary>
		/// Launch encryption settings.
		/// </summary>
		private void _CheckBoxEncrypt_Checked(object sender, RoutedEventArgs e)
		{
			var State = new BackupCredentialsModel();
			State.BackupCredentialsInitialState.DriveName = GetValue<string>(DriveNameProperty);
			State.BackupCredentialsInitialState.DriveUid = NewDriveUid;
			var DriveSizeSelected = GetValue<ulong?>(DriveSizeSelectedProperty);

			if (DriveSizeSelected != null)
			{
				State.BackupCredentialsInitialState.DriveSize = new DataSizeInfo(DriveSizeSelected.Value, false);
			}
			else
			{
				// With no drive size selected, the dialog gets a placeholder size labelled "?"
				// with 0 bytes.
				State.BackupCredentialsInitialState.DriveSize = new DataSizeInfo("?", 0);
			}

			State.BackupCredentialsInitialState.ProviderName = InitialState.Provider.Name;

			var CreateKeyDialog = new UI.CreateKeyWindow(new CreateKeyLogic(State));
			if (UI.MainWindow.Instance != null)
			{
				CreateKeyDialog.Owner = UI.MainWindow.Instance;
			}

			var StoredKeyLogic = GetValue<CreateKeyLogic>(CreateKeyLogicProperty);
			if (StoredKeyLogic != null)
			{
				// A key logic stored earlier replaces the one just built, so reopening the dialog
				// keeps what was entered before rather than the new prefill.
				CreateKeyDialog.Logic = StoredKeyLogic;
			}
			var Result = CreateKeyDialog.ShowDialog();
			// ShowDialog returns bool?, and only an explicit true counts as accepted. Null or
			// false falls through to the cancel path.
			if (Result != null && (bool)Result)
			{
				SetValue(CreateKeyLogicProperty, CreateKeyDialog.Logic);
			}
			else
			{
				SetValue(EncryptionIsEnabledProperty, false);
				SetValue<CreateKeyLogic>(CreateKeyLogicProperty, null);
			}
		}

		private void _CheckBoxEncrypt_Unchecked(object sender, RoutedEventArgs e)
		{
			// Clearing the stored key logic here means the next check opens the dialog with fresh
			// prefilled values.
			SetValue(EncryptionIsEnabledProperty, false);
			SetValue<CreateKeyLogic>(CreateKeyLogicProperty, null);
		}

		private System.Windows.Controls.Button _ButtonEncryptionSettings
		{
			get
			{
				return __ButtonEncryptionSettings;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__ButtonEncryptionSettings != null)
				{
					__ButtonEncryptionSettings.Click -= _ButtonEncryptionSettings_Click;
				}
				__ButtonEncryptionSettings = value;
				if (__ButtonEncryptionSettings != null)
				{
					__ButtonEncryptionSettings.Click += _ButtonEncryptionSettings_Click;
				}
			}
		}

		/// <summary>
		/// Launch encryption settings.
		/// </summary>
		private void _ButtonEncryptionSettings_Click(object sender, RoutedEventArgs e)
		{
			var CreateKeyDialog = new UI.CreateKeyWindow(null);
			if (UI.MainWindow.Instance != null)
			{
				CreateKeyDialog.Owner = UI.MainWindow.Instance;
			}

			CreateKeyDialog.Logic = GetValue<CreateKeyLogic>(CreateKeyLogicProperty);
			var Result = CreateKeyDialog.ShowDialog();
			if (Result != null && (bool)Result)
			{
				SetValue(CreateKeyLogicProperty, CreateKeyDialog.Logic);
			}
		}
		#endregion

		#region "Cache volumes"

		/// <summary>
		/// Gets a list of volumes that can host the cache.
		/// </summary>
		public static IEnumerable<BasicVolumeDataInfo> GetSuitableVolumesForCache(uint BytesPerSector)
		{
			{
				// The whole query runs inside the store lock, and ToArray forces evaluation before
				// the lock is released. Without ToArray, the LINQ filters would run later without
				// the lock.
				using (var StoreContext = Main.Store.UsingLockContext())
				{

					// Disks are fetched once, and each filter looks up the volume's disks again.
					// Because All returns true on an empty sequence, a volume with no disks found
					// passes every disk filter.
					var Volumes = Main.Store.GetObjects<BasicVolumeInfo>().AsEnumerable()
						.Where(V => V.Value.AccessPaths.Any());

					var Disks = Main.Store.GetObjects<BasicDiskInfo>(false).Select(S => S.Value);

					// Keeps only NTFS or ReFS volumes whose disks are all fixed-media disk devices
					// that are not USB, 1394, iSCSI, MMC, virtual or file-backed virtual. Each
					// disk's sector size must also be no larger than the requested BytesPerSector,
					// so a 4096-byte request accepts 512 and 4096 disks.
					Volumes = Volumes
						.Where(V => V.Value.FileSystemProperties.type == CoveNative.Com.VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_NTFS || V.Value.FileSystemProperties.type == CoveNative.Com.VdsCom.VDS_FILE_SYSTEM_TYPE.VDS_FST_REFS)
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeUsb))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusType1394))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeiScsi))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeMmc))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.dwDeviceType == CoveNative.winioctl.FILE_DEVICE.FILE_DEVICE_DISK))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.dwMediaType == CoveNative.winioctl.STORAGE_MEDIA_TYPE.FixedMedia))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeVirtual & D.DiskProperties2.BusType != CoveNative.Com.VdsCom.VDS_STORAGE_BUS_TYPE.BusTypeFileBackedVirtual))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => D.DiskProperties2.ulBytesPerSector <= BytesPerSector));

					// Volumes whose disk device paths contain the first listed substring are
					// excluded only when no AllowCacheOnDrivePoolTag object is in the store.
					if (Main.Store.GetFirstObject<AllowCacheOnDrivePoolTag>(false) == null)
					{
						Volumes = Volumes
							.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => !D.DiskProperties2.pwszDevicePath.ToLowerInvariant().Contains("diskevtanixcovefs")));
					}

					// Device paths are lowercased before matching, so these substring checks
					// ignore case. Volumes below MinimumCacheVolumeSize are also dropped.
					var Result = Volumes
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => !D.DiskProperties2.pwszDevicePath.ToLowerInvariant().Contains("diskevtanixcloudfs")))
						.Where(V => V.Value.GetVolumeDisks<CoveNative.Info.VdsBasicDisk>(Disks).All(D => !D.DiskProperties2.pwszDevicePath.ToLowerInvariant().Contains("#VirtualStorage#".ToLowerInvariant())))
						.Where(V => V.Value.Size >= MinimumCacheVolumeSize)
						.Where(V =>
						{
							if ((V.Value.AccessPaths != null))
							{
								return V.Value.AccessPaths.Any();
							}
							else
							{
								return false;
							}
						})
						.Select(V => new BasicVolumeDataInfo(V))
						.ToArray();
					return Result;
				}
			}
		}

		/// <summary>
		/// Picks the first volume whose trimmed, lowercased label is one of the three names. If
		/// none matches, it takes the volume with the most free space, and it returns null for an
		/// empty list.
		/// </summary>
		public static BasicVolumeDataInfo GetSelectedVolumeForCache(IEnumerable<BasicVolumeDataInfo> CacheVolumes)
		{
			//Perfer one that is labeled CloudDrive Cache or Cloud Drive Cache.
			var Result = CacheVolumes.FirstOrDefault(V =>
			{
				string Label = V.Item.Value.FileSystemProperties.pwszLabel;
				if (string.IsNullOrEmpty(Label))
				{
					return false;
				}

				string TrimmedLabel = Label.Trim().ToLowerInvariant();
				switch (TrimmedLabel)
				{
					case "clouddrive cache":
					case "cloud drive cache":
					case "cloud cache":
						{
							return true;
						}

					default:
						{
							return false;
						}
				}
			});
			if (Result != null)
			{
				return Result;
			}

			//Otherwise use the volume with the most free space.
			return CacheVolumes.OrderByDescending(V => V.Item.Value.FreeSpace).FirstOrDefault();
		}

		/// <summary>
		/// Returns null until a sector size is chosen. The list is rebuilt from the store on every
		/// read, and it replaces the stored list only when it differs. In that case the cache drive
		/// selection moves to the volume with the most free space if the current one is no longer
		/// listed.
		/// </summary>
		public System.Collections.Generic.IEnumerable<BasicVolumeDataInfo> CacheDrives
		{
			get
			{
				//When sector size changes, update this list.
				var SectorSize = SelectedSectorSize;
				if (SectorSize == null)
				{
					return null;
				}

				var CacheVolumes = GetSuitableVolumesForCache((uint)(SectorSize.Size)).ToArray();
				if ((CacheVolumes.Any() && CacheDrivesValue == null) || (CacheDrivesValue != null && !CacheDrivesValue.SequenceEqual(CacheVolumes)))
				{
					if (!CacheVolumes.Contains(GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty)))
					{
						SetValue(SelectedCacheDriveProperty, CacheVolumes.OrderByDescending(V => V.Item.Value.FreeSpace).FirstOrDefault());
					}
					CacheDrivesValue = CacheVolumes;
				}
				return CacheDrivesValue;
			}
		}

		public static readonly string CacheDrivesProperty = "CacheDrives";

		public static readonly string SelectedCacheDriveProperty = "SelectedCacheDrive";

		public static readonly string SectorSizesProperty = "SectorSizes";

		/// <summary>
		/// On a change, the cache drive list and selection are updated for the new sector size
		/// before the value is stored. OnChanged runs after the store, so the drive size check
		/// against the sector size sees the new value. Setting an equal value does nothing.
		/// </summary>
		public DataSizeInfo SelectedSectorSize
		{
			get
			{
				return SelectedSectorSizeValue;
			}
			set
			{
				if (!value.Equals(SelectedSectorSizeValue))
				{
					var CacheVolumes = GetSuitableVolumesForCache((uint)value.Size);
					SetValue(CacheDrivesProperty, CacheVolumes);

					var AlreadySelected = GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty);
					if ((AlreadySelected == null) || !CacheVolumes.Contains(AlreadySelected))
					{
						SetValue(SelectedCacheDriveProperty, CacheVolumes.OrderByDescending(V => V.Item.Value.FreeSpace).FirstOrDefault());
					}

					SelectedSectorSizeValue = value;
					OnChanged();
				}
			}
		}

		#endregion

		#region "Chunk and chunk cache size and checksums"

		public static readonly string SelectedChunkSizeProperty = "SelectedChunkSize";

		public static readonly string SelectedChunkCacheSizeProperty = "SelectedChunkCacheSize";

		/// <summary>
		/// List of possible chunk sizes
		/// </summary>
		public IEnumerable<DataSizeInfo> ChunkSizes
		{
			get
			{
				return ChunkSizesValue;
			}
		}

		/// <summary>
		/// Chunk cache sizes.
		/// </summary>
		public IEnumerable<ulong> ChunkCacheSizes
		{
			get
			{

				var Result = new List<ulong>();
				Result.Add(0);

				var ChunkSize = GetValue<DataSizeInfo>(SelectedChunkSizeProperty);
				if ((ChunkSize == null))
				{
					// Without a chunk size, only the 0 entry is returned, and the stored list is
					// not updated.
					return Result;
				}
				var ChunkSizeBytes = ChunkSize.Size;

				for (long Multi = 1, loopTo = 9; Multi <= loopTo; System.Math.Max(System.Threading.Interlocked.Increment(ref Multi), Multi - 1))
				{
					var Size = (ulong)Multi * 1024 * 1024;
					if (Size >= ChunkSizeBytes)
					{
						Result.Add(Size);
					}
				}

				for (long Multi = 10, loopTo1 = 100; Multi <= loopTo1; Multi += 10)
				{
					var Size = (ulong)Multi * 1024 * 1024;
					if (Size >= ChunkSizeBytes)
					{
						Result.Add(Size);
					}
				}

				if (ChunkCacheSizesValue == null || !ChunkCacheSizesValue.SequenceEqual(Result))
				{
					ChunkCacheSizesValue = Result;
				}
				return ChunkCacheSizesValue;
			}
		}

		/// <summary>
		/// Drive presets for minimum read and write unit sizes.
		/// </summary>
		public System.Collections.Generic.IEnumerable<ulong> MinimumReadUnitSizes
		{
			get
			{
				var Result = new List<ulong>();
				Result.Add(0);

				var ChunkSize = GetValue<DataSizeInfo>(SelectedChunkSizeProperty);
				if ((ChunkSize == null))
				{
					return Result;
				}
				var ChunkSizeBytes = (long)(ChunkSize.Size);

				var MinimumReadSizeBytes = 0L;
				var MaximumReadSizeBytes = ChunkSizeBytes;

				//When using checksums, this is the minimum read/write size.
				if ((GetValue<bool>(UseChecksumProperty)))
				{
					// The checksum block defaults to the whole chunk, and the provider's block is
					// used only when it is smaller. For example, a 20 MiB chunk with a 1 MiB
					// provider block gives a 1 MiB minimum.
					var ChecksumBlockSize = ChunkSizeBytes;
					if (InitialState.Provider.ChecksumBlockSize != null)
					{
						if (InitialState.Provider.ChecksumBlockSize.Value < (ulong)ChunkSizeBytes)
						{
							ChecksumBlockSize = (long)InitialState.Provider.ChecksumBlockSize.Value;
						}
					}

					MinimumReadSizeBytes = ChecksumBlockSize;
				}

				var SelectedChunkCacheSize = GetValue<ulong?>(SelectedChunkCacheSizeProperty);
				if ((SelectedChunkCacheSize != null))
				{
					var ChunkCacheSizeBytes = (long)(SelectedChunkCacheSize.Value);
					// A chunk cache of 0 lowers the maximum to 0, so only the 0 entry remains. For
					// example, a 20 MiB chunk with a 100 MiB chunk cache keeps a 20 MiB maximum.
					if (MaximumReadSizeBytes > ChunkCacheSizeBytes)
					{
						MaximumReadSizeBytes = (long)Math.Min((ulong)ChunkCacheSizeBytes, (ulong)MaximumReadSizeBytes);
					}
				}

				for (long Multi = 1, loopTo = 9; Multi <= loopTo; System.Math.Max(System.Threading.Interlocked.Increment(ref Multi), Multi - 1))
				{
					var Size = (long)(Multi * 1024 * 1024u);
					if (Size >= MinimumReadSizeBytes)
					{
						if (Size <= MaximumReadSizeBytes)
						{
							Result.Add((ulong)Size);
						}
						else
						{
							// Sizes below the minimum are skipped, and the first size above the
							// maximum ends that loop. For example, with a 1 MiB minimum and a 20
							// MiB maximum, the result is 0, 1 to 9 MiB, 10 MiB and 20 MiB.
							break;
						}

					}
				}

				for (long Multi = 10, loopTo1 = 100; Multi <= loopTo1; Multi += 10)
				{
					var Size = (long)(Multi * 1024 * 1024u);
					if (Size >= MinimumReadSizeBytes)
					{
						if (Size <= MaximumReadSizeBytes)
						{
							Result.Add((ulong)Size);
						}
						else
						{
							break;
						}

					}
				}

				if (MinimumReadUnitSizesValue == null || !MinimumReadUnitSizesValue.SequenceEqual(Result))
				{
					MinimumReadUnitSizesValue = Result;
				}
				return MinimumReadUnitSizesValue;
			}
		}



		public static readonly string UseChecksumProperty = "UseChecksum";

		/// <summary>
		/// Reports true whenever duplication or encryption is on, whatever the stored flag says.
		/// GetState reads the stored flag directly rather than this getter, but it treats those two
		/// cases as needing checksums anyway.
		/// </summary>
		public bool UseChecksum
		{
			get
			{
				if (GetValue<bool>(DuplicationIsEnabledProperty) | GetValue<bool>(EncryptionIsEnabledProperty))
				{
					return true;
				}
				else
				{
					return GetValue<bool>(UseChecksumProperty);
				}
			}
			set
			{
				SetValue(UseChecksumProperty, value);
			}
		}

		public static readonly string ChecksumEnabledProperty = "ChecksumEnabled";

		/// <summary>
		/// Reports false while duplication or encryption is on, and otherwise the stored value.
		/// </summary>
		public bool ChecksumEnabled
		{
			get
			{
				if (GetValue<bool>(DuplicationIsEnabledProperty) | GetValue<bool>(EncryptionIsEnabledProperty))
				{
					return false;
				}
				else
				{
					return GetValue<bool>(ChecksumEnabledProperty);
				}
			}
			set
			{
				SetValue(ChecksumEnabledProperty, value);
			}
		}


		private SizePickerLogic _ChunkCacheSizeLogic
		{
			get
			{
				return __ChunkCacheSizeLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__ChunkCacheSizeLogic != null)
				{
					__ChunkCacheSizeLogic.ValidateWeak -= _ChunkCacheSizeLogic_ValidateWeak;
				}
				__ChunkCacheSizeLogic = value;
				if (__ChunkCacheSizeLogic != null)
				{
					__ChunkCacheSizeLogic.ValidateWeak += _ChunkCacheSizeLogic_ValidateWeak;
				}
			}
		}

		/// <summary>
		/// Reads the size from the sending size picker rather than from the stored property. Zero
		/// is valid and skips the range checks. Both range checks can fail together, and then the
		/// too-large reason is kept because it is set last.
		/// </summary>
		private void _ChunkCacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.SizeSelector, object>.ValidateEventArgs e)
		{
			// The chunk size is read without a null check, so this handler needs a chunk size to
			// be selected.
			var ChunkSize = GetValue<DataSizeInfo>(SelectedChunkSizeProperty).Size;
			var ChunkCacheSize = e.UIControl.SelectedSize;

			//No size selected.
			if ((ChunkCacheSize == null))
			{
				e.Result.IsValid = false;
				e.Result.InvalidReason = ResourceUI.Create_InvalidChunkCacheSize;
				return;
			}

			//When size is selected, validate the selected size.
			if ((ChunkCacheSize.Value > 0))
			{
				//the chunk cache size must be larger than a chunk.
				if (ChunkCacheSize.Value < ChunkSize)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = ResourceUI.Create_ChunkCacheSizeTooSmall;
				}

				if ((ChunkCacheSize.Value > MaximumChunkCacheSize))
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = ResourceUI.Create_ChunkCacheSizeTooLarge;
				}
			}
		}
		#endregion

		#region "File system options and cluster size"

		public static readonly string FormatDriveProperty = "FormatDrive";
		public static readonly string SelectedFileSystemProperty = "SelectedFileSystem";
		public static readonly string FileSystemsProperty = "FileSystems";
		public static readonly string SelectedClusterSizeProperty = "SelectedClusterSize";

		private ValidationLogic _ClusterSizeValidationLogic
		{
			get
			{
				return __ClusterSizeValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				if (__ClusterSizeValidationLogic != null)
				{
					__ClusterSizeValidationLogic.ValidateWeak -= _ClusterSizeValidationLogic_ValidateWeak;
				}
				__ClusterSizeValidationLogic = value;
				if (__ClusterSizeValidationLogic != null)
				{
					__ClusterSizeValidationLogic.ValidateWeak += _ClusterSizeValidationLogic_ValidateWeak;
				}
			}
		}

		/// <summary>
		/// Only applies when formatting, and only for NTFS or no file system. ReFS and unformatted
		/// drives skip the table. Each limit equals the cluster size times 2^32: for example, 512 ×
		/// 2^32 = 2^41 = 2 TiB, and 4096 × 2^32 = 16 TiB. A 20 TiB drive with 4 KB clusters
		/// therefore fails.
		/// </summary>
		private void _ClusterSizeValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<UI.Parts.Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool>(FormatDriveProperty))
			{
				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				DataSizeInfo SelectedClusterSizeInfo = GetValue<DataSizeInfo>(SelectedClusterSizeProperty);

				if ((SelectedClusterSizeInfo == null))
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "No cluster size selected.";
					return;
				}

				//ReFS allows any selection as long as it's not larger than the drive.
				if ((SelectedFileSystem == null) || (SelectedFileSystem.Value != CreateCloudPartTaskState.FileSystems.ReFS))
				{
					var SelectedDriveSize = GetValue<ulong?>(DriveSizeSelectedProperty);
					if ((SelectedDriveSize != null))
					{
						var SelectedClusterSize = SelectedClusterSizeInfo.Size;
						switch (SelectedClusterSize)
						{
							// Size 0 returns at once and is always accepted. A cluster size not
							// listed in the cases also passes without a check.
							case (ulong)0: // System default, use 4 KB
								{
									return;
								}

							case (ulong)512: // Allowed if drive is <= 2 TB
								{
									if (SelectedDriveSize.Value > 2199023255552UL)
									{
										// Drive size is > than 2 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)1024: // Allowed if drive is <= 4 TB
								{
									if (SelectedDriveSize.Value > 4398046511104UL)
									{
										// Drive size is > than 4 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)2048:
								{
									if (SelectedDriveSize.Value > 8796093022208UL)
									{
										// Drive size is > than 8 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)4096:
								{
									if (SelectedDriveSize.Value > 17592186044416UL)
									{
										// Drive size is > than 16 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)8192:
								{
									if (SelectedDriveSize.Value > 35184372088832UL)
									{
										// Drive size is > than 32 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)16384:
								{
									if (SelectedDriveSize.Value > 70368744177664UL)
									{
										// Drive size is > than 64 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (ulong)32768:
								{
									if (SelectedDriveSize.Value > 140737488355328UL)
									{
										// Drive size is > than 128 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}

							case (65536UL):
								{
									if (SelectedDriveSize.Value > 281474976710656UL)
									{
										// Drive size is > than 256 TB. Not valid.
										e.Result.IsValid = false;
									}
									break;
								}



						}

						// The reason is set once after the switch, and only when one of the cases
						// marked the result invalid. The message is the same for every cluster
						// size.
						if (!e.Result.IsValid)
							e.Result.InvalidReason = "Cluster size is too small to accommodate this drive size.";
					}
				}
			}
		}

		/// <summary>
		/// NTFS offers nine sizes, with labels that show the same 2^32-cluster drive limits checked
		/// above. ReFS offers three sizes. When no file system is selected, the last stored list is
		/// returned unchanged, and it is null if none has been stored.
		/// </summary>
		public System.Collections.Generic.IEnumerable<DataSizeInfo> ClusterSizes
		{

			get
			{
				IEnumerable<DataSizeInfo> Result = new DataSizeInfo[]{
				};


				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				if (SelectedFileSystem != null)
				{

					switch (SelectedFileSystem.Value)
					{
						case CreateCloudPartTaskState.FileSystems.NTFS:
							{
								Result = new[] {
								new DataSizeInfo("Windows default", 0),
								new DataSizeInfo("512 B (2 TB maximum drive size)", 512),
								new DataSizeInfo("1 KB  (4 TB maximum drive size)", 1024),
								new DataSizeInfo("2 KB  (8 TB maximum drive size)", 2048),
								new DataSizeInfo("4 KB  (16 TB maximum drive size)", 4096),
								new DataSizeInfo("8 KB  (32 TB maximum drive size)", 8192),
								new DataSizeInfo("16 KB (64 TB maximum drive size)", 16384),
								new DataSizeInfo("32 KB (128 TB maximum drive size)", 32768),
								new DataSizeInfo("64 KB (256 TB maximum drive size)", 65536)};

								break;
							}

						case CreateCloudPartTaskState.FileSystems.ReFS:
							{
								Result = new[] {
								new DataSizeInfo("Windows default", 0),
								new DataSizeInfo("4 KB (recommended)", 4096),
								new DataSizeInfo("64 KB", 65536)};

								break;
							}
					}

					if (ClusterSizesValue == null || !ClusterSizesValue.SequenceEqual(Result))
					{
						ClusterSizesValue = Result;
					}
				}

				return ClusterSizesValue;
			}
		}

		/// <summary>
		/// Shown whenever a file system is selected, whether or not the drive will be formatted.
		/// </summary>
		public Visibility ClusterSizeVisibility
		{
			get
			{

				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				if (SelectedFileSystem == null)
				{
					return Visibility.Collapsed;
				}

				return Visibility.Visible;
			}
		}

		/// <summary>
		/// Returns an empty string without a file system. Otherwise it adds a common preamble and a
		/// section for the chosen file system, and TrimEnd removes the newline left by the final
		/// AppendLine.
		/// </summary>
		public string FileSystemTooltip
		{
			get
			{
				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				if (SelectedFileSystem == null)
				{
					return "";
				}

				var ToolTip = new System.Text.StringBuilder();
				ToolTip.AppendLine("The file system determines which version of");
				ToolTip.AppendLine("Microsoft Windows you can attach this drive to.");

				switch (SelectedFileSystem.Value)
				{
					case CreateCloudPartTaskState.FileSystems.NTFS:
						{
							ToolTip.AppendLine();
							ToolTip.AppendLine("Currently selected: NTFS");
							ToolTip.AppendLine();
							ToolTip.AppendLine("This file system is compatible with all versions of Microsoft Windows and provides the best compatibility with existing applications.");
							ToolTip.AppendLine();
							ToolTip.AppendLine("Cloud drives using the NTFS file system can be up to 256 TB in size (depending on the cluster size).");
							break;
						}

					case CreateCloudPartTaskState.FileSystems.ReFS:
						{
							ToolTip.AppendLine();
							ToolTip.AppendLine("Currently selected: ReFS");
							ToolTip.AppendLine();
							ToolTip.AppendLine("This file system is more resilient, but it requires additional overhead, and is only compatible with Microsoft Windows 8 64-bit and newer. ReFS doesn't support 32-bit Operating Systems.");
							ToolTip.AppendLine();
							ToolTip.AppendLine("Cloud drives using the ReFS file system can be up to 1 PB in size.");
							break;
						}
				}

				return ToolTip.ToString().TrimEnd(new[] {
		'\r',
		'\n'
	});
			}
		}

		/// <summary>
		/// Both a cluster size and a file system are needed, otherwise an empty string is returned.
		/// A size of 0 explains the Windows default. Any other size appends the DataSizeInfo text
		/// as the current choice.
		/// </summary>
		public string ClusterSizeTooltip
		{
			get
			{

				DataSizeInfo SelectedClusterSizeInfo = GetValue<DataSizeInfo>(SelectedClusterSizeProperty);
				if (SelectedClusterSizeInfo == null)
				{
					return "";
				}

				var SelectedFileSystem = GetValue<CreateCloudPartTaskState.FileSystems?>(SelectedFileSystemProperty);
				if (SelectedFileSystem == null)
				{
					return "";
				}

				var ToolTip = new System.Text.StringBuilder();
				ToolTip.AppendLine("The cluster size determines the minimum amount of data that can be written to the drive's volume at a time. For example, if your cluster size is 64 KB, and you save a file that is 1 KB, that file will still take up 64 KB of space on the disk.");
				ToolTip.AppendLine();

				if (SelectedFileSystem.Value == CreateCloudPartTaskState.FileSystems.NTFS)
				{
					ToolTip.AppendLine("For NTFS, the cluster size also determines the maximum size of the drive.");

					ToolTip.AppendLine();
					var ClusterSize = (long)(SelectedClusterSizeInfo.Size);
					if ((ClusterSize == 0))
					{
						ToolTip.AppendLine("By default, windows will choose the smallest possible cluster size given the drive size, but not smaller than 4 KB.");
					}
					else
					{
						ToolTip.AppendLine("Currently selected:");
						ToolTip.Append(SelectedClusterSizeInfo.ToString());
					}
				}
				else if (SelectedFileSystem.Value == CreateCloudPartTaskState.FileSystems.ReFS)
				{
					var ClusterSize = (long)(SelectedClusterSizeInfo.Size);

					if ((ClusterSize == 0))
					{
						ToolTip.Append("By default, windows will choose 4 KB.");
					}
					else
					{
						ToolTip.AppendLine("Currently selected:");
						ToolTip.Append(SelectedClusterSizeInfo.ToString());
					}
				}

				return ToolTip.ToString().TrimEnd(new[] {
		'\r',
		'\n'
	});
			}
		}

		#endregion

	}
}
