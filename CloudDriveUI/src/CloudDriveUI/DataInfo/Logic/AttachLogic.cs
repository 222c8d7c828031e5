/*
 * Backs the window for attaching an existing provider cloud drive: it seeds bound values from the
 * initial model, offers size choices, validates the form and turns the chosen values into a create
 * task state. InitializeUI fills the value store with AddIfAbsent and then hooks the name, cache
 * size and chunk cache size child logics, whose ValidateWeak events this class handles. OnChanged
 * re-runs those child validations after each change, and the window-level validator combines their
 * results. GetState reads the same store, so it relies on the nullable sizes and the cache drive
 * being set, which validation checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Xml.XPath;
using Newtonsoft.Json;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;

using System.Windows;
using Cove.GUI;
using CoveUtil.Info;
using TeldeToCloudClientLibrary;

using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
    using Resources = CloudDriveUI.My.Resources;

    /// <summary>
    /// Holds form values in the base class store under the string keys below; computed properties
    /// read from that store rather than from fields.
    /// </summary>
    sealed class AttachLogic : ValidatedControlLogic<CloudDriveUI.UI.AttachWindow, ProviderAttachModel>
    {
        /// <summary>
        /// Keys into the base value store; each must match the name the window binds to, since
        /// GetValue and AddIfAbsent look values up by these strings.
        /// </summary>
        private static readonly string DriveNameProperty = "DriveName";
        private static readonly string DriveSizeProperty = "DriveSize";
        private static readonly string CacheSizeSelectedProperty = "CacheSizeSelected";
        private static readonly string CacheTypesProperty = "CacheTypes";
        private static readonly string CacheTypeSelectedProperty = "CacheTypeSelected";
        private static readonly string ProportionalCacheValueProperty = "ProportionalCacheValue";
        private static readonly string EncryptionIsEnabledProperty = "EncryptionIsEnabled";
        private static readonly string DuplicationIsEnabledProperty = "DuplicationIsEnabled";
        private static readonly string DuplicationVisibilityProperty = "DuplicationVisibility";
        private static readonly string CacheDrivesProperty = "CacheDrives";
        private static readonly string SelectedCacheDriveProperty = "SelectedCacheDrive";
        private static readonly string SectorSizeProperty = "SectorSize";
        private static readonly string ChunkSizeProperty = "ChunkSize";
        private static readonly string SelectedChunkCacheSizeProperty = "SelectedChunkCacheSize";
        private static readonly string IsReadOnlyProperty = "IsReadOnly";

        /// <summary>
        /// Last lists returned by CacheSizes and ChunkCacheSizes, kept so repeated gets return the
        /// same instance while the contents stay the same.
        /// </summary>
        private IEnumerable<ulong> CacheSizesValue;
        private IEnumerable<ulong> ChunkCacheSizesValue;

        /// <summary>
        /// Result of GetState, wrapping the task state that is filled from the form; the
        /// constructor creates an empty task state so GetState can set its fields directly.
        /// </summary>
        public sealed class AttachState
        {
            public CloudDriveComm.Info.TaskStates.CreateCloudPartTaskState TaskState;

            public AttachState() : base()
            {
                this.TaskState = new CloudDriveComm.Info.TaskStates.CreateCloudPartTaskState();
            }
        }

        /// <summary>
        /// Builds the cache size choices: zero, then whole GiB steps from 1 to 10, then 100 to 500
        /// GiB in steps of 100, stopping at the first size above the drive size. For a 5 GiB drive
        /// this gives 0 and 1 to 5 GiB; for a 300 GiB drive it gives 0, 1 to 10 GiB, 100, 200 and
        /// 300 GiB.
        /// </summary>
        public IEnumerable<ulong> CacheSizes
        {
            get
            {
                ulong cloudDriveSize = this.InitialState.ProviderCloudDrive.Size;
                var lResults = new List<ulong>();

                lResults.Add(0);
                ulong GiBCacheSize;
                for (var i = 1UL; i <= 10UL; i++)
                {
                    // The int constant is widened to ulong before multiplying by i, so 500 GiB
                    // does not overflow.
                    GiBCacheSize = 1024 * 1024 * 1024 * i;
                    if (GiBCacheSize > cloudDriveSize)
                    {
                        break;
                    }
                    lResults.Add(GiBCacheSize);
                }
                // Sizes here are only reached if all of the first loop fit, since the first break
                // does not stop this loop but any size above 10 GiB is also above a smaller drive.
                for (var i = 100UL; i <= 500UL; i += 100)
                {
                    GiBCacheSize = 1024 * 1024 * 1024 * i;
                    if (GiBCacheSize > cloudDriveSize)
                    {
                        break;
                    }
                    lResults.Add(GiBCacheSize);
                }

                // Keeps the earlier list when the new one has the same contents, so the returned
                // reference only changes when the choices change.
                if (CacheSizesValue is null || !CacheSizesValue.SequenceEqual(lResults))
                {
                    CacheSizesValue = lResults;
                }
                return CacheSizesValue;
            }
        }

        public Visibility ProportionalCacheVisibility
        {
            get
            {
                // CompareString with textCompare false is a binary comparison and returns 0 on a
                // match, so the slider shows only for the Proportional cache type.
                if (Operators.CompareString(this.GetValue<string>(CacheTypeSelectedProperty), Resources.ResourceUI.CacheTypes_Proportional, false) == 0)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The slider value is the write share from 0 to 1; Math.Round rounds halves to even, so
        /// 0.125 shows "Write 12%" while the read text below shows "Read 88%".
        /// </summary>
        public string ProportionalCacheWriteText
        {
            get
            {
                var valueNormal = this.GetValue<double>(ProportionalCacheValueProperty);
                return "Write " + Convert.ToInt32(System.Math.Round(valueNormal * 100)) + "%";
            }
        }

        public string ProportionalCacheReadText
        {
            get
            {
                // Read share is the rest of the slider, so the two labels add up to 100% in the
                // usual case.
                var valueNormal = 1 - this.GetValue<double>(ProportionalCacheValueProperty);
                return "Read " + Convert.ToInt32(System.Math.Round(valueNormal * 100)) + "%";
            }
        }

        public string CacheTypeTooltip
        {
            get
            {
                // Matches the selected cache type against the localized names; any other value,
                // including null, yields "?".
                return this.GetValue<string>(CacheTypeSelectedProperty) switch
                {
                    var @case when @case == Resources.ResourceUI.CacheTypes_Expandable => Resources.ResourceUI.CacheTypes_ExpandableTooltip,
                    var case1 when case1 == Resources.ResourceUI.CacheTypes_Fixed => Resources.ResourceUI.CacheTypes_FixedTooltip,
                    var case2 when case2 == Resources.ResourceUI.CacheTypes_Proportional => Resources.ResourceUI.CacheTypes_ProportionalTooltip,
                    _ => "?"
                };
            }
        }

        /// <summary>
        /// Backing field for the name validation child; assign through the property so event wiring
        /// follows the value.
        /// </summary>
        ValidationLogic __NameValidationLogic;
        /// <summary>
        /// The setter moves the ValidateWeak handler from the old child to the new one; a freshly
        /// built delegate for the same method on this instance compares equal, so the unsubscribe
        /// removes the earlier one. Synchronized locks on this instance during the swap.
        /// </summary>
        ValidationLogic _NameValidationLogic
        {
            get
            {
                return __NameValidationLogic;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new EventHandler<ValidatedControlLogic<CloudDriveUI.UI.Parts.Validation, object>.ValidateEventArgs>(_NameValidationLogic_ValidateWeak);
                if (__NameValidationLogic is not null)
                {
                    __NameValidationLogic.ValidateWeak -= eventHandler;
                }

                __NameValidationLogic = value;
                if (__NameValidationLogic is not null)
                {
                    __NameValidationLogic.ValidateWeak += eventHandler;
                }
            }
        }

        /// <summary>
        /// A drive name is required only when encryption is enabled; without encryption an empty
        /// name passes.
        /// </summary>
        private void _NameValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<CloudDriveUI.UI.Parts.Validation, object>.ValidateEventArgs e)
        {
            if (this.GetValue<bool>(EncryptionIsEnabledProperty))
            {
                if (string.IsNullOrWhiteSpace(this.GetValue<string>(DriveNameProperty)))
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = Resources.ResourceUI.Create_NameRequired;
                }
            }
        }

        /// <summary>
        /// Backing field for the cache size picker child, wired the same way as the name validation
        /// child.
        /// </summary>
        SizePickerLogic __CacheSizeLogic;
        SizePickerLogic _CacheSizeLogic
        {
            get
            {
                return __CacheSizeLogic;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new EventHandler<ValidatedControlLogic<CloudDriveUI.UI.Parts.SizeSelector, object>.ValidateEventArgs>(_CacheSizeLogic_ValidateWeak);
                if (__CacheSizeLogic is not null)
                {
                    __CacheSizeLogic.ValidateWeak -= eventHandler;
                }

                __CacheSizeLogic = value;
                if (__CacheSizeLogic is not null)
                {
                    __CacheSizeLogic.ValidateWeak += eventHandler;
                }
            }
        }

        /// <summary>
        /// Fails when no cache size is chosen or when it exceeds the drive size; a cache equal to
        /// the drive size passes.
        /// </summary>
        private void _CacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<CloudDriveUI.UI.Parts.SizeSelector, object>.ValidateEventArgs e)
        {
            var driveSize = this.InitialState.ProviderCloudDrive.Size;
            var cacheSize = this.GetValue<ulong?>(CacheSizeSelectedProperty);

            if (!cacheSize.HasValue)
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = Resources.ResourceUI.Create_InvalidCacheSize;
                return;
            }

            // Already equal? that's OK
            if (cacheSize.Value > driveSize)
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = Resources.ResourceUI.Create_CacheLargerThanSize;
            }
        }

        /// <summary>
        /// Builds chunk cache choices: zero, 1 to 9 MiB, then 10 to 100 MiB in steps of 10,
        /// skipping any size below the drive's chunk size. With a 4 MiB chunk size this gives 0, 4
        /// to 9 MiB and 10 to 100 MiB; unlike CacheSizes the loops continue instead of stopping.
        /// </summary>
        public IEnumerable<ulong> ChunkCacheSizes
        {
            get
            {
                var lResults = new List<ulong>();

                // Special 0 value, which allows us to ignore this setting and use the defaults.
                lResults.Add(0);

                // Cloud drive chunk size...
                var cloudChunkSize = (long)this.InitialState.ProviderCloudDrive.ChunkSize;

                // Values up to 10 MB...
                ulong MiBCacheSize;
                for (var i = 1UL; i <= 9UL; i++)
                {
                    MiBCacheSize = i * 1024 * 1024;

                    if (MiBCacheSize < (ulong)cloudChunkSize)
                    {
                        continue;
                    }

                    lResults.Add(MiBCacheSize);
                }

                // Values up to 100 MB...
                for (var i = 10UL; i <= 100UL; i += 10)
                {
                    MiBCacheSize = i * 1024 * 1024;

                    if (MiBCacheSize < (ulong)cloudChunkSize)
                    {
                        continue;
                    }

                    lResults.Add(MiBCacheSize);
                }

                if (ChunkCacheSizesValue is null || !ChunkCacheSizesValue.SequenceEqual(lResults))
                {
                    ChunkCacheSizesValue = lResults;
                }
                return ChunkCacheSizesValue;
            }
        }

        /// <summary>
        /// Backing field for the chunk cache size picker child, wired the same way as the other
        /// children.
        /// </summary>
        SizePickerLogic __ChunkCacheSizeLogic;
        SizePickerLogic _ChunkCacheSizeLogic
        {
            get
            {
                return __ChunkCacheSizeLogic;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var eventHandler = new EventHandler<ValidatedControlLogic<CloudDriveUI.UI.Parts.SizeSelector, object>.ValidateEventArgs>(_ChunkCacheSizeLogic_ValidateWeak);
                if (__ChunkCacheSizeLogic is not null)
                {
                    __ChunkCacheSizeLogic.ValidateWeak -= eventHandler;
                }

                __ChunkCacheSizeLogic = value;
                if (__ChunkCacheSizeLogic is not null)
                {
                    __ChunkCacheSizeLogic.ValidateWeak += eventHandler;
                }
            }
        }

        /// <summary>
        /// Reads the size from the picker control itself rather than from the bound value. Zero
        /// skips both bounds checks; otherwise a size below the drive chunk size or above
        /// CreateLogic.MaximumChunkCacheSize fails, and if both fail the too-large reason wins
        /// because it is set last.
        /// </summary>
        private void _ChunkCacheSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<CloudDriveUI.UI.Parts.SizeSelector, object>.ValidateEventArgs e)
        {
            var cloudDriveChunkSize = this.InitialState.ProviderCloudDrive.ChunkSize;
            var cacheSize = e.UIControl.SelectedSize;

            if (!cacheSize.HasValue)
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = Resources.ResourceUI.Create_InvalidChunkCacheSize;
                return;
            }

            // Zero just means not chosen.
            if (cacheSize != 0)
            {
                // In case that chunk cache size is smaller than the cloudDrive's chunk size
                if (cacheSize.Value < cloudDriveChunkSize)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = Resources.ResourceUI.Create_ChunkCacheSizeTooSmall;
                }

                // In case that chunk cache size is larger than the max chunk cache value
                if (cacheSize.Value > CreateLogic.MaximumChunkCacheSize)
                {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = Resources.ResourceUI.Create_ChunkCacheSizeTooLarge;
                }
            }
        }

        /// <summary>
        /// Window-level check: a missing cache drive fails at once with its own reason. Otherwise
        /// each failing child sets the result, so when several fail the last one checked (name,
        /// then chunk cache, then cache size in reverse) leaves its reason, and the name reason
        /// wins over the others.
        /// </summary>
        private void AttachLogic_ValidateWeak(object sender, ValidatedControlLogic<CloudDriveUI.UI.AttachWindow, ProviderAttachModel>.ValidateEventArgs e)
        {
            // We must always have a local cache location chosen
            if (this.GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty) is null)
            {
                e.Result.IsValid = false;
                e.Result.InvalidReason = Resources.ResourceUI.Create_NoLocalCacheDrive;
                return;
            }

            if (_CacheSizeLogic is not null && _ChunkCacheSizeLogic is not null && _NameValidationLogic is not null)
            {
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
            }
            else
            {
                // Before InitializeUI has attached the children, the form is invalid with no
                // reason given.
                e.Result.IsValid = false;
            }
        }

        /// <summary>
        /// Both constructors hook the window-level validator so it runs whichever one is used.
        /// </summary>
        public AttachLogic()
        {
            ValidateWeak += AttachLogic_ValidateWeak;
        }

        public AttachLogic(ProviderAttachModel InitialState) : base(InitialState)
        {
            ValidateWeak += AttachLogic_ValidateWeak;
        }

        /// <summary>
        /// Does nothing without an initial model. AddIfAbsent leaves values already in the store
        /// alone, so defaults only fill gaps. The children are attached last, after all values they
        /// validate against exist.
        /// </summary>
        protected override void InitializeUI()
        {
            if (this.InitialState is not null)
            {
                var state = this.InitialState;

                // Use the initial state to change various parameters of the drive creation UI to something more appropriate
                // for the situation.

                // Drive name
                this.AddIfAbsent(DriveNameProperty, state.ProviderCloudDrive.Name);

                // Drive size.
                this.AddIfAbsent(DriveSizeProperty, new DataSizeInfo(state.ProviderCloudDrive.Size, false));

                // Cache size.  Make sure the cache size is smaller than the drive size.
                if (state.ProviderCloudDrive.Size > this.InitialState.Provider.DefaultCacheSize)
                {
                    // The provider default cache size is used only when it is strictly smaller
                    // than the drive; otherwise the cache starts at 0, which CacheSizes always
                    // offers.
                    this.AddIfAbsent(CacheSizeSelectedProperty, this.InitialState.Provider.DefaultCacheSize);
                }
                else
                {
                    this.AddIfAbsent(CacheSizeSelectedProperty, 0UL);
                }

                // Cache types
                this.AddIfAbsent(CacheTypesProperty, new[] {Resources.ResourceUI.CacheTypes_Expandable, Resources.ResourceUI.CacheTypes_Fixed,
                    Resources.ResourceUI.CacheTypes_Proportional});

                // Cache type selected
                this.AddIfAbsent(CacheTypeSelectedProperty, Resources.ResourceUI.CacheTypes_Expandable);

                // cache value for proportional
                this.AddIfAbsent(ProportionalCacheValueProperty, 0.50);

                // Is disk encryption enabled? No if the original drive was not encrypted or if it uses the privacy encryption type
                this.AddIfAbsent(EncryptionIsEnabledProperty, state.ProviderCloudDrive.EncryptionAlgorithm != CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionAlgorithms.NONE && state.ProviderCloudDrive.EncryptionType != CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase.EncryptionTypes.Obfuscate);

                // Is drive duplication enabled? No if the drive was not created with duplication enabled
                this.AddIfAbsent(DuplicationIsEnabledProperty, state.ProviderCloudDrive.ChunkDuplicationCount is not null && state.ProviderCloudDrive.ChunkDuplicationCount > 1);

                // Only show duplication check box if it's available for the provider
                this.AddIfAbsent(DuplicationVisibilityProperty, this.InitialState.Provider.SupportsDataDuplication ? Visibility.Visible : Visibility.Collapsed);

                // Cache drive
                var driveChoices = CreateLogic.GetSuitableVolumesForCache(state.ProviderCloudDrive.BlockSize);                
                // The chosen cache volume is picked from the same list offered to the user, so the
                // selection is one of the choices.
                this.AddIfAbsent(CacheDrivesProperty, driveChoices);
                this.AddIfAbsent(SelectedCacheDriveProperty, CreateLogic.GetSelectedVolumeForCache(driveChoices));

                // Sector and chunk size
                this.AddIfAbsent(SectorSizeProperty, new DataSizeInfo((long)state.ProviderCloudDrive.BlockSize, false));
                // Sector and chunk sizes come straight from the existing drive; they are shown,
                // not chosen, since GetState never reads them back.
                this.AddIfAbsent(ChunkSizeProperty, new DataSizeInfo(state.ProviderCloudDrive.ChunkSize, false));

                // Read only
                this.AddIfAbsent<bool?>(IsReadOnlyProperty, state.ProviderCloudDrive.IsReadOnly);

                // Chunk cache size...
                this.AddIfAbsent(SelectedChunkCacheSizeProperty, state.ProviderCloudDrive.ChunkSize <= this.InitialState.Provider.DefaultChunkCacheSize ? (ulong?)this.InitialState.Provider.DefaultChunkCacheSize : 0UL);

                // Assigning through the properties subscribes this class to each child's
                // ValidateWeak event.
                this._NameValidationLogic = Control.ValidationName.Logic;
                this._CacheSizeLogic = Control.SizePickerCacheSize.Logic;
                this._ChunkCacheSizeLogic = Control.SizePickerChunkCacheSize.Logic;
            }
        }

        /// <summary>
        /// Builds a task state from the current values. It calls Value on nullable sizes and
        /// BestAccessPath on the cache drive, so it expects validation to have passed; a null there
        /// throws.
        /// </summary>
        public AttachState GetState()
        {
            var state = new AttachState();

            // Update the mount configuration.
            CloudDriveComm.Info.ProviderMetadata.ProviderMetadataBase pmConfig = this.InitialState.CreateProvider.CreateMetadata();

            pmConfig.Name = this.GetValue<string>(DriveNameProperty);
            // Zero here is the value meaning no chunk cache setting was chosen.
            pmConfig.ChunkCacheSizeHint = this.GetValue<ulong?>(SelectedChunkCacheSizeProperty).Value;

            // A cache type matching none of the three names leaves the cache fields of the task
            // state untouched.
            switch (this.GetValue<string>(CacheTypeSelectedProperty))
            {
                case var @case when @case == Resources.ResourceUI.CacheTypes_Expandable:
                    {
                        state.TaskState.CacheSize = this.GetValue<ulong?>(CacheSizeSelectedProperty).Value;
                        state.TaskState.WriteCacheFixed = false;
                        // Expandable cache: the write map has no cap, shown by ulong.MaxValue.
                        state.TaskState.WriteMapMaximumSize = ulong.MaxValue; // Unlimited
                        break;
                    }

                case var case1 when case1 == Resources.ResourceUI.CacheTypes_Fixed:
                    {
                        state.TaskState.CacheSize = this.GetValue<ulong?>(CacheSizeSelectedProperty).Value;
                        state.TaskState.WriteCacheFixed = true;
                        // Fixed cache: the write map may use the whole cache size.
                        state.TaskState.WriteMapMaximumSize = state.TaskState.CacheSize;
                        break;
                    }

                // Proportional cache splits the chosen size: with 10 GiB (10737418240) and a
                // slider of 0.5, write is 5368709120 and read the remaining 5368709120, so
                // CacheSize adds back up to the chosen size. The checked casts throw on overflow
                // instead of wrapping.
                case var case2 when case2 == Resources.ResourceUI.CacheTypes_Proportional:
                    {
                        var cacheValue = this.GetValue<double>(ProportionalCacheValueProperty);
                        var selectedCacheSize = this.GetValue<ulong?>(CacheSizeSelectedProperty);

                        var cacheWrite = System.Math.Round(selectedCacheSize.Value * cacheValue);
                        var cacheRead = selectedCacheSize.Value - cacheWrite;

                        state.TaskState.WriteCacheFixed = true;
                        state.TaskState.WriteMapMaximumSize = checked((ulong)System.Math.Round(cacheWrite));
                        state.TaskState.CacheSize = checked((ulong)System.Math.Round(cacheRead) + (ulong)System.Math.Round(cacheWrite));
                        break;
                    }
            }

            state.TaskState.CloudPartUid = this.InitialState.ProviderCloudDrive.CloudPartUid;
            state.TaskState.ProviderUid = this.InitialState.Provider.ProviderUid;
            state.TaskState.ProviderSecretUid = this.InitialState.Credential.CredentialUid;
            state.TaskState.Size = this.InitialState.ProviderCloudDrive.Size;
            state.TaskState.CloudPartParentPath = this.GetValue<BasicVolumeDataInfo>(SelectedCacheDriveProperty).BestAccessPath;

            state.TaskState.ProviderMetadataText = pmConfig.Serialize();
            // ForceAttach is set when the drive already reports an attachment.
            state.TaskState.ForceAttach = this.InitialState.ProviderCloudDrive.Attachment is not null;

            var isReadOnly = this.GetValue<bool?>(IsReadOnlyProperty);
            // IsReadOnly is copied only when set, so an unset value leaves the task state default.
            if(isReadOnly.HasValue)
            {
                state.TaskState.IsReadOnly = isReadOnly;
            }

            return state;
        }

        /// <summary>
        /// Re-runs every child validation after the base change handling; the null checks cover
        /// changes that come before InitializeUI attaches the children.
        /// </summary>
        protected override void OnChanged()
        {
            base.OnChanged();
            _NameValidationLogic?.Validate();
            _CacheSizeLogic?.Validate();
            _ChunkCacheSizeLogic?.Validate();
        }
    }
}
