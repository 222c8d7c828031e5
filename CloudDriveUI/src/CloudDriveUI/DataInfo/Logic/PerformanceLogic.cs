/*
 * Backs a cloud drive's performance settings form: it reads and writes form values through
 * GetValue/SetValue using the string keys set in the static constructor, converting upload and
 * download limits between bytes per second and a Kbps/Mbps amount plus unit. Each field has its
 * own validator control, and each control's ValidateWeak handler checks the current values against
 * the limits in InitialState (a DriveSnapshot holding provider and drive info). For download speed
 * and the recommended speed, the handlers also ask Main.Store, under its lock, for an estimated
 * minimum. OnChanged re-runs every child validator, and PerformanceLogic_ValidateWeak folds their
 * results into one result for the panel. GetState then copies the form values into the snapshot's
 * CloudDriveOptions, so it depends on the values having passed validation.
 */
namespace CloudDriveUI.DataInfo.Logic {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows;
    using Microsoft.VisualBasic.CompilerServices;

    using App.Validation2;
    using CloudDriveComm.Info;
    using CloudDriveUI.UI;
    using CloudDriveUI.UI.Parts;
    using CoveUtil;
    using CoveUtil.DataInfo;
    using CoveUtil.Info;
    using CoveUtil.OmniStore;

    internal sealed partial class PerformanceLogic : ValidatedControlLogic<Performance, DriveSnapshot> {
        /// <summary>
        /// Result of GetState: the drive id paired with the options object that holds the form
        /// values.
        /// </summary>
        public sealed class PerformanceState {
            public Guid CloudDriveUid;
            public CloudDriveOptions DiskOptions;

            public PerformanceState() {
            }
        }

        /// <summary>
        /// Sets the key strings that every GetValue/SetValue call below uses to reach a form value,
        /// plus the write threshold ceiling.
        /// </summary>
        static PerformanceLogic() {
            // 104857600 = 100 × 1024 × 1024 bytes, the upper bound that MaximumWriteThreshold
            // applies after the drive and cache sizes.
            MaximumWriteThresholdCeiling = 104857600L;
            IoManagerReadThreadsProperty = "IoManagerReadThreads";
            IoManagerMaximumConnectionsEnabledProperty = "IoManagerMaximumConnectionsEnabled";
            IoManagerMaximumConnectionsVisibilityProperty = "IoManagerMaximumConnectionsVisibility";
            IoManagerMaximumConnectionsProperty = "IoManagerMaximumConnections";
            IoManagerWriteThreadsEnabledProperty = "IoManagerWriteThreadsEnabled";
            IoManagerWriteThreadsProperty = "IoManagerWriteThreads";
            IoManagerWriteThreadsBackgroundIoProperty = "IoManagerWriteThreadsBackgroundIo";
            IoManagerDownloadThrottlingEnabledProperty = "IoManagerDownloadThrottlingEnabled";
            IoManagerUploadThrottlingEnabledProperty = "IoManagerUploadThrottlingEnabled";
            UploadSpeedTypesProperty = "UploadSpeedTypes";
            SelectedUploadSpeedTypeProperty = "SelectedUploadSpeedType";
            DownloadSpeedTypesProperty = "DownloadSpeedTypes";
            SelectedDownloadSpeedTypeProperty = "SelectedDownloadSpeedType";
            IoManagerDownloadSpeedProperty = "IoManagerDownloadSpeed";
            IoManagerUploadSpeedProperty = "IoManagerUploadSpeed";
            WriteThresholdsProperty = "WriteThresholds";
            WriteThresholdSelectedProperty = "WriteThresholdSelected";
            WriteThresholdEnabledProperty = "WriteThresholdEnabled";
            WriteThresholdMinutesProperty = "WriteThresholdMinutes";
            SelectedMinimumReadUnitSizeProperty = "SelectedMinimumReadUnitSize";
            PrefetchEnabledProperty = "PrefetchEnabled";
            PrefetchTriggerProperty = "PrefetchTrigger";
            PrefetchForwardProperty = "PrefetchForward";
            PrefetchTimeWindowProperty = "PrefetchTimeWindow";
        }

        /// <summary>
        /// Turns the form's upload amount and unit into bytes per second, with null meaning "no
        /// limit". The setter goes the other way, and GetState and the upload validator both read
        /// the limit through this property.
        /// </summary>
        public ulong? UploadSpeedBytesPerSecond {
            get {
                // If throttling is off, the stored amount and unit are ignored, so a leftover
                // number never becomes a limit.
                if (!GetValue<bool>(IoManagerUploadThrottlingEnabledProperty)) {
                    return null;
                }

                ulong? speed = GetValue<ulong?>(IoManagerUploadSpeedProperty);
                DisplayDataItem<SpeedTypes> speedType = GetValue<DisplayDataItem<SpeedTypes>>(SelectedUploadSpeedTypeProperty);
                if (!speed.HasValue) {
                    return null;
                }

                // Bits per second divided by 8. For example, 10 Mbps gives 10 × 1,000,000 =
                // 10,000,000 bits, which is 1,250,000 bytes/s; the checked multiply throws
                // OverflowException if the product exceeds ulong.
                if (speedType.Item == SpeedTypes.Mbps) {
                    return checked(speed.Value * 1000UL * 1000UL) / 8UL;
                }

                if (speedType.Item == SpeedTypes.Kbps) {
                    return checked(speed.Value * 1000UL) / 8UL;
                }

                // Reached only when the selected unit item holds a SpeedTypes value other than
                // Mbps or Kbps.
                throw new NotSupportedException("Speed type unknown.");
            }

            // Null switches throttling off and leaves the old amount and unit in place. A value
            // switches it on and picks the coarsest unit that divides evenly.
            set {
                if (!value.HasValue) {
                    SetValue<bool>(IoManagerUploadThrottlingEnabledProperty, false);
                    return;
                }

                SetValue<bool>(IoManagerUploadThrottlingEnabledProperty, true);
                ulong bitsPerSecond = checked(value.Value * 8UL);
                // 1,250,000 B/s gives 10,000,000 bits, a whole number of Mbps, so the form shows
                // 10 Mbits/s. 12,500 B/s gives 100,000 bits, which is not a multiple of 1,000,000,
                // so it shows 100 Kbits/s. The Kbps division truncates: 12,345 B/s shows 98 Kbps,
                // and the getter then reads it back as 12,250.
                if (bitsPerSecond % 1000000UL == 0) {
                    SetValue<DisplayDataItem<SpeedTypes>>(SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));
                    SetValue<ulong?>(IoManagerUploadSpeedProperty, bitsPerSecond / 1000000UL);
                } else {
                    SetValue<DisplayDataItem<SpeedTypes>>(SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Kbps));
                    SetValue<ulong?>(IoManagerUploadSpeedProperty, bitsPerSecond / 1000UL);
                }
            }
        }

        /// <summary>
        /// Same conversion as UploadSpeedBytesPerSecond, but using the download throttling, amount
        /// and unit keys. The download validator, GetState and the recommended speed checks read
        /// it.
        /// </summary>
        public ulong? DownloadSpeedBytesPerSecond {
            get {
                if (!GetValue<bool>(IoManagerDownloadThrottlingEnabledProperty)) {
                    return null;
                }

                ulong? speed = GetValue<ulong?>(IoManagerDownloadSpeedProperty);
                DisplayDataItem<SpeedTypes> speedType = GetValue<DisplayDataItem<SpeedTypes>>(SelectedDownloadSpeedTypeProperty);
                if (!speed.HasValue) {
                    return null;
                }

                if (speedType.Item == SpeedTypes.Mbps) {
                    return checked(speed.Value * 1000UL * 1000UL) / 8UL;
                }

                if (speedType.Item == SpeedTypes.Kbps) {
                    return checked(speed.Value * 1000UL) / 8UL;
                }

                throw new NotSupportedException("Speed type unknown.");
            }

            set {
                if (!value.HasValue) {
                    SetValue<bool>(IoManagerDownloadThrottlingEnabledProperty, false);
                    return;
                }

                SetValue<bool>(IoManagerDownloadThrottlingEnabledProperty, true);
                ulong bitsPerSecond = checked(value.Value * 8UL);
                if (bitsPerSecond % 1000000UL == 0) {
                    SetValue<DisplayDataItem<SpeedTypes>>(SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));
                    SetValue<ulong?>(IoManagerDownloadSpeedProperty, bitsPerSecond / 1000000UL);
                } else {
                    SetValue<DisplayDataItem<SpeedTypes>>(SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Kbps));
                    SetValue<ulong?>(IoManagerDownloadSpeedProperty, bitsPerSecond / 1000UL);
                }
            }
        }

        /// <summary>
        /// A selected write threshold of 0 means the threshold is off, so any nonzero size counts
        /// as enabled.
        /// </summary>
        public bool WriteThresholdEnabled {
            get {
                return GetValue<ulong>(WriteThresholdSelectedProperty) > 0;
            }
        }

        public string WriteThresholdMinutes {
            get {
                // With no threshold selected, the minutes box shows blank whatever text is stored.
                // The minutes validator skips the same case.
                if (GetValue<ulong>(WriteThresholdSelectedProperty) == 0) {
                    return "";
                }

                return GetValue<string>(WriteThresholdMinutesProperty);
            }

            set {
                SetValue<string>(WriteThresholdMinutesProperty, value);
            }
        }

        public string WriteThresholdTooltip {
            get {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("When enabled, uploading will not occur until a certain amount of data needs to be uploaded or a certain amount of time elapses since the data was first written to the drive (whichever happens first).");
                builder.AppendLine();
                builder.Append("This can prevent constant uploading on drives that are being updated frequently.");
                return builder.ToString();
            }
        }

        /// <summary>
        /// Builds the size choices once and caches them in MinimumReadUnitSizesValue. The list
        /// holds 20 entries: 0 (off), 1 to 9 MiB in 1 MiB steps, then 10 to 100 MiB in 10 MiB
        /// steps.
        /// </summary>
        public IEnumerable<ulong> MinimumReadUnitSizes {
            get {
                if (MinimumReadUnitSizesValue == null) {
                    List<ulong> sizes = new List<ulong>();
                    sizes.Add(0UL);
                    for (ulong megabytes = 1UL; megabytes <= 9UL; megabytes = checked(megabytes + 1UL)) {
                        sizes.Add(checked(megabytes * 1024UL * 1024UL));
                    }

                    // The last entry is 100 × 1048576 = 104857600, the same upper limit the
                    // minimum read size validator enforces.
                    for (ulong megabytes = 10UL; megabytes <= 100UL; megabytes = checked(megabytes + 10UL)) {
                        sizes.Add(checked(megabytes * 1024UL * 1024UL));
                    }

                    MinimumReadUnitSizesValue = sizes;
                }

                return MinimumReadUnitSizesValue;
            }
        }

        public string MinimumReadUnitSizeTooltip {
            get {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("When enabled, StableBit CloudDrive will always try to download at least");
                builder.AppendLine("this much data from the storage provider, even if the amount of data that's");
                builder.AppendLine("currently being read from the cloud drive is less.");
                builder.AppendLine();
                builder.AppendLine("The excess data will be stored in the local cache with a lower priority");
                builder.AppendLine("for future use.");
                builder.AppendLine();
                builder.AppendLine("Increasing this setting may lower the number of download requests that are");
                builder.AppendLine("made to the storage provider, but it may also decrease the responsiveness of");
                builder.Append("the cloud drive.");
                return builder.ToString();
            }
        }

        /// <summary>
        /// Setting this moves the read-threads handler from the old validator control to the new
        /// one, so only the attached control fires it and replacing the control never leaves a
        /// duplicate subscription. The aggregate check and OnChanged read this property.
        /// </summary>
        private ValidationLogic _IoManagerReadThreadsValidationLogic {
            get {
                return __IoManagerReadThreadsValidationLogic;
            }

            // Synchronized locks the instance, so concurrent assignments cannot interleave the
            // detach and attach steps.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerReadThreadsValidationLogic_ValidateWeak;
                if (__IoManagerReadThreadsValidationLogic != null) {
                    __IoManagerReadThreadsValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerReadThreadsValidationLogic = value;
                if (__IoManagerReadThreadsValidationLogic != null) {
                    __IoManagerReadThreadsValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring as the read-threads validator, but for the upload thread count
        /// handler.
        /// </summary>
        private ValidationLogic _IoManagerWriteThreadsValidationLogic {
            get {
                return __IoManagerWriteThreadsValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerWriteThreadsValidationLogic_ValidateWeak;
                if (__IoManagerWriteThreadsValidationLogic != null) {
                    __IoManagerWriteThreadsValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerWriteThreadsValidationLogic = value;
                if (__IoManagerWriteThreadsValidationLogic != null) {
                    __IoManagerWriteThreadsValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the maximum connections handler.
        /// </summary>
        private ValidationLogic _IoManagerMaximumConnectionsValidationLogic {
            get {
                return __IoManagerMaximumConnectionsValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerMaximumConnectionsValidationLogic_ValidateWeak;
                if (__IoManagerMaximumConnectionsValidationLogic != null) {
                    __IoManagerMaximumConnectionsValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerMaximumConnectionsValidationLogic = value;
                if (__IoManagerMaximumConnectionsValidationLogic != null) {
                    __IoManagerMaximumConnectionsValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Several rules can fail in turn, and each failure overwrites InvalidReason, so the last
        /// failing rule's text is shown.
        /// </summary>
        private void _IoManagerReadThreadsValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            int? readThreads = GetValue<int?>(IoManagerReadThreadsProperty);
            if (!readThreads.HasValue) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = "Download threads must be a number.";
            }

            // For a null count, the lifted comparison is false, so an empty box only produces the
            // "must be a number" message.
            if (readThreads < 1) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = "Download threads cannot be less than 1.";
            }

            // The upper bound applies only when the provider declares MaximumReadThreadCount. For
            // example, if the maximum is 10, then 11 fails and 10 passes.
            if (InitialState.Provider.MaximumReadThreadCount.HasValue && readThreads > InitialState.Provider.MaximumReadThreadCount) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Download threads cannot be greater than {0} for {1}.", InitialState.Provider.MaximumReadThreadCount, InitialState.Provider.Name);
            }
        }

        /// <summary>
        /// Same rules as the read-threads handler, checked against the provider's
        /// MaximumWriteThreadCount.
        /// </summary>
        private void _IoManagerWriteThreadsValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            int? writeThreads = GetValue<int?>(IoManagerWriteThreadsProperty);
            if (!writeThreads.HasValue) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = "Upload threads must be a number.";
            }

            if (writeThreads < 1) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = "Upload threads cannot be less than 1.";
            }

            if (InitialState.Provider.MaximumWriteThreadCount.HasValue && writeThreads > InitialState.Provider.MaximumWriteThreadCount) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Upload threads cannot be greater than {0} for {1}.", InitialState.Provider.MaximumWriteThreadCount, InitialState.Provider.Name);
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the download speed handler.
        /// </summary>
        private ValidationLogic _IoManagerDownloadSpeedValidationLogic {
            get {
                return __IoManagerDownloadSpeedValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerDownloadSpeedValidationLogic_ValidateWeak;
                if (__IoManagerDownloadSpeedValidationLogic != null) {
                    __IoManagerDownloadSpeedValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerDownloadSpeedValidationLogic = value;
                if (__IoManagerDownloadSpeedValidationLogic != null) {
                    __IoManagerDownloadSpeedValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the upload speed handler.
        /// </summary>
        private ValidationLogic _IoManagerUploadSpeedValidationLogic {
            get {
                return __IoManagerUploadSpeedValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerUploadSpeedValidationLogic_ValidateWeak;
                if (__IoManagerUploadSpeedValidationLogic != null) {
                    __IoManagerUploadSpeedValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerUploadSpeedValidationLogic = value;
                if (__IoManagerUploadSpeedValidationLogic != null) {
                    __IoManagerUploadSpeedValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Checks the download limit against three things: the provider's maximum, the drive's
        /// estimated minimum for the current thread count and read size, or a 1 Mbps floor when no
        /// estimate is available.
        /// </summary>
        private void _IoManagerDownloadSpeedValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (!DownloadSpeedBytesPerSecond.HasValue) {
                if (InitialState.Provider.MaximumReadBytesPerSecond.HasValue) {
                    e.Result.IsValid = false;
                    // If the provider sets a maximum, turning throttling off is rejected. The
                    // bytes-per-second value is shown as Mbps: 12,500,000 B/s × 8 / 1e6 = 100.0.
                    e.Result.InvalidReason = string.Format("Download throttling cannot be disabled and must be < {0:#,0.0} Mbps for this provider.", checked(InitialState.Provider.MaximumReadBytesPerSecond.Value * 8UL) / 1e6);
                }

                return;
            }

            // A failure here does not return. If the estimated-minimum check below also fails, its
            // message replaces this one.
            if (InitialState.Provider.MaximumReadBytesPerSecond.HasValue && DownloadSpeedBytesPerSecond.Value > InitialState.Provider.MaximumReadBytesPerSecond.Value) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Download speed must be <= {0:#,0.0} Mbps for this provider.", checked(InitialState.Provider.MaximumReadBytesPerSecond.Value * 8UL) / 1e6);
            }

            // Uses the unsaved thread count and minimum read size from the form, so the estimate
            // follows edits before they are saved. An empty thread count is treated as 1.
            int? readThreads = GetValue<int?>(IoManagerReadThreadsProperty);
            ulong minimumReadSize = GetValue<ulong>(SelectedMinimumReadUnitSizeProperty);
            if (!readThreads.HasValue) {
                readThreads = 1;
            }

            // Holds the store lock while it looks up the drive and computes the estimate.
            using (Main.Store.UsingLockContext(default(Guid?), default(TimeSpan?))) {
                ulong? minimumSpeed = null;
                // The drive is found by matching Uid against the snapshot. If no match is found,
                // the estimate stays null.
                CloudDriveInfo cloudDrive = Main.Store.GetObjects<CloudDriveInfo>(false).FirstOrDefault(CD2 => CD2.Uid == InitialState.Info.Uid);
                if (cloudDrive != null) {
                    CloudDriveInfo.MinimumDownloadSpeedOptions options = new CloudDriveInfo.MinimumDownloadSpeedOptions();
                    options.OverrideReadThreadCount = readThreads.Value;
                    options.OverrideMinimumReadSize = minimumReadSize;
                    minimumSpeed = cloudDrive.GetEstimatedMinimumDownloadSpeedBPS(Main.Store, options);
                }

                // 125,000 bytes/s × 8 = 1,000,000 bits/s, which is the 1 Mbps in the message.
                if (!minimumSpeed.HasValue) {
                    if (DownloadSpeedBytesPerSecond.Value < 125000UL) {
                        e.Result.IsValid = false;
                        e.Result.InvalidReason = "Download speed must be >= 1 Mbps.";
                    }
                } else if (DownloadSpeedBytesPerSecond.Value < minimumSpeed.Value) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = string.Format("For this cloud drive, given the current settings, the download speed must be >= {0}.", Str.ToHumanSpeed(minimumSpeed.Value, TimeSpan.FromSeconds(1d), true, default(DataSpeedInfo.SpeedTypes)));
                }
            }
        }

        /// <summary>
        /// Upload has a fixed floor and the provider maximum as its only bounds; no drive estimate
        /// is consulted.
        /// </summary>
        private void _IoManagerUploadSpeedValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (!UploadSpeedBytesPerSecond.HasValue) {
                if (InitialState.Provider.MaximumWriteBytesPerSecond.HasValue) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = string.Format("Upload throttling cannot be disabled and must be < {0:#,0.0} Mbps for this provider.", checked(InitialState.Provider.MaximumWriteBytesPerSecond.Value * 8UL) / 1e6);
                }

                return;
            }

            // 12,500 bytes/s × 8 = 100,000 bits/s, which is 100 Kbps, the smallest accepted limit.
            if (UploadSpeedBytesPerSecond.Value < 12500UL) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = "Upload speed must be >= 100 Kbps.";
            }

            // If this check also fails, its message replaces the floor message.
            if (InitialState.Provider.MaximumWriteBytesPerSecond.HasValue && UploadSpeedBytesPerSecond.Value > InitialState.Provider.MaximumWriteBytesPerSecond.Value) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Upload speed must be <= {0:#,0.0} Mbps for this provider.", checked(InitialState.Provider.MaximumWriteBytesPerSecond.Value * 8UL) / 1e6);
            }
        }

        /// <summary>
        /// The largest allowed upload threshold is the drive size, lowered to the cache size when
        /// the write cache is fixed, and then capped at 100 MiB. For example, a 50 GB drive with a
        /// fixed 20 MB cache gives 20 MB.
        /// </summary>
        public ulong MaximumWriteThreshold {
            get {
                ulong size = InitialState.Info.Size;
                if (InitialState.Info.WriteCacheFixed) {
                    size = Math.Min(size, InitialState.Info.CacheSize);
                }

                return Math.Min(size, MaximumWriteThresholdCeiling);
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the upload threshold size picker handler.
        /// </summary>
        private SizePickerLogic _IoManagerWriteThresholdValidationLogic {
            get {
                return __IoManagerWriteThresholdValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> handler = _IoManagerWriteThresholdValidationLogic_ValidateWeak;
                if (__IoManagerWriteThresholdValidationLogic != null) {
                    __IoManagerWriteThresholdValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerWriteThresholdValidationLogic = value;
                if (__IoManagerWriteThresholdValidationLogic != null) {
                    __IoManagerWriteThresholdValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// The size comes from the form's SizePickerWriteThreshold control, not from the event's
        /// control. A null selection passes.
        /// </summary>
        private void _IoManagerWriteThresholdValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e) {
            ulong? selectedSize = Control.SizePickerWriteThreshold.SelectedSize;
            if (selectedSize.HasValue && selectedSize.Value > MaximumWriteThreshold) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Upload threshold cannot be greater than {0}.", new DataSizeInfo(MaximumWriteThreshold, false));
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the write threshold minutes handler.
        /// </summary>
        private ValidationLogic _IoManagerWriteThresholdMinutesValidationLogic {
            get {
                return __IoManagerWriteThresholdMinutesValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _IoManagerWriteThresholdMinutesValidationLogic_ValidateWeak;
                if (__IoManagerWriteThresholdMinutesValidationLogic != null) {
                    __IoManagerWriteThresholdMinutesValidationLogic.ValidateWeak -= handler;
                }

                __IoManagerWriteThresholdMinutesValidationLogic = value;
                if (__IoManagerWriteThresholdMinutesValidationLogic != null) {
                    __IoManagerWriteThresholdMinutesValidationLogic.ValidateWeak += handler;
                }
            }
        }

        private void _IoManagerWriteThresholdMinutesValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            ulong minutes;
            // TryParse fails on blank, negative, non-digit or too-large text. Those cases are
            // rejected only while a threshold is selected; with none selected, any text passes.
            if (GetValue<ulong>(WriteThresholdSelectedProperty) != 0 && !ulong.TryParse(WriteThresholdMinutes, out minutes)) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = string.Format("Write threshold minutes must be 0 or a positive number less than or equal to {0}.", ulong.MaxValue);
            }
        }

        /// <summary>
        /// Runs only when the connection limit is turned on. With uploads enabled, the limit must
        /// be strictly greater than the upload thread count: with 4 upload threads, 4 connections
        /// fail and 5 pass.
        /// </summary>
        private void _IoManagerMaximumConnectionsValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (GetValue<bool>(IoManagerMaximumConnectionsEnabledProperty)) {
                int? maximumConnections = GetValue<int?>(IoManagerMaximumConnectionsProperty);
                if (!maximumConnections.HasValue) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Maximum connections must be a number.";
                }

                bool writeThreadsEnabled = GetValue<bool>(IoManagerWriteThreadsEnabledProperty);
                int? writeThreads = GetValue<int?>(IoManagerWriteThreadsProperty);
                // A null limit makes the lifted comparison false, so an empty box shows only the
                // "must be a number" message.
                if (writeThreadsEnabled && writeThreads.HasValue && maximumConnections <= writeThreads.Value) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Maximum connections must be greater than the upload threads.";
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the minimum read size picker handler.
        /// </summary>
        private SizePickerLogic _IoManagerMinimumReadUnitSizeLogic {
            get {
                return __IoManagerMinimumReadUnitSizeLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> handler = _IoManagerMinimumReadUnitSizeLogic_ValidateWeak;
                if (__IoManagerMinimumReadUnitSizeLogic != null) {
                    __IoManagerMinimumReadUnitSizeLogic.ValidateWeak -= handler;
                }

                __IoManagerMinimumReadUnitSizeLogic = value;
                if (__IoManagerMinimumReadUnitSizeLogic != null) {
                    __IoManagerMinimumReadUnitSizeLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// 0 means off and skips all checks. Otherwise the size must be at least the drive's
        /// BlockSize, at most 100 MiB, and a whole multiple of BlockSize.
        /// </summary>
        private void _IoManagerMinimumReadUnitSizeLogic_ValidateWeak(object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e) {
            ulong? size = e.UIControl.SelectedSize;
            if (size != 0UL) {
                ulong blockSize = InitialState.Info.BlockSize;
                // The method returns here, so a size below BlockSize reports only this message.
                if (size < blockSize) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Minimum download size cannot be less than the sector size of the cloud drive.";
                    return;
                }

                if (size > 104857600UL) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Minimum download size cannot be greater than 100 MB.";
                }

                // Checked even when the 100 MiB check fails, so its message replaces that one. For
                // example, with BlockSize 4096, a size of 6144 leaves remainder 2048 and fails.
                if (size % InitialState.Info.BlockSize > 0UL) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Minimum download size must be a multiple of the sector size.";
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the prefetch trigger handler.
        /// </summary>
        private ValidationLogic _PrefetchTriggerValidationLogic {
            get {
                return __PrefetchTriggerValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _PrefetchTriggerValidationLogic_ValidateWeak;
                if (__PrefetchTriggerValidationLogic != null) {
                    __PrefetchTriggerValidationLogic.ValidateWeak -= handler;
                }

                __PrefetchTriggerValidationLogic = value;
                if (__PrefetchTriggerValidationLogic != null) {
                    __PrefetchTriggerValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the prefetch forward handler.
        /// </summary>
        private ValidationLogic _PrefetchForwardValidationLogic {
            get {
                return __PrefetchForwardValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _PrefetchForwardValidationLogic_ValidateWeak;
                if (__PrefetchForwardValidationLogic != null) {
                    __PrefetchForwardValidationLogic.ValidateWeak -= handler;
                }

                __PrefetchForwardValidationLogic = value;
                if (__PrefetchForwardValidationLogic != null) {
                    __PrefetchForwardValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// Same detach/attach wiring, for the prefetch time window handler.
        /// </summary>
        private ValidationLogic _PrefetchTimeWindowValidationLogic {
            get {
                return __PrefetchTimeWindowValidationLogic;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set {
                EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> handler = _PrefetchTimeWindowValidationLogic_ValidateWeak;
                if (__PrefetchTimeWindowValidationLogic != null) {
                    __PrefetchTimeWindowValidationLogic.ValidateWeak -= handler;
                }

                __PrefetchTimeWindowValidationLogic = value;
                if (__PrefetchTimeWindowValidationLogic != null) {
                    __PrefetchTimeWindowValidationLogic.ValidateWeak += handler;
                }
            }
        }

        /// <summary>
        /// The trigger is checked only while prefetch is on. A null value makes the lifted "&lt; 1"
        /// false, so only the "must be a number" message applies.
        /// </summary>
        private void _PrefetchTriggerValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (GetValue<bool>(PrefetchEnabledProperty)) {
                ulong? trigger = GetValue<ulong?>(PrefetchTriggerProperty);
                if (!trigger.HasValue) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch trigger must be a number.";
                }

                if (trigger < 1UL) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch trigger must be > 0.";
                }
            }
        }

        /// <summary>
        /// Same rules as the trigger check, applied to the prefetch forward amount.
        /// </summary>
        private void _PrefetchForwardValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (GetValue<bool>(PrefetchEnabledProperty)) {
                ulong? forward = GetValue<ulong?>(PrefetchForwardProperty);
                if (!forward.HasValue) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch forward must be a number.";
                }

                if (forward < 1UL) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch forward must be > 0.";
                }
            }
        }

        /// <summary>
        /// While prefetch is on, the window must be a number from 1 up to the number of seconds in
        /// an hour. Each failing rule overwrites the reason.
        /// </summary>
        private void _PrefetchTimeWindowValidationLogic_ValidateWeak(object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e) {
            if (GetValue<bool>(PrefetchEnabledProperty)) {
                ulong? timeWindow = GetValue<ulong?>(PrefetchTimeWindowProperty);
                if (!timeWindow.HasValue) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch time window must be a number.";
                }

                if (timeWindow < 1UL) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch time window must be > 0.";
                }

                // TimeSpan.FromHours(1).TotalSeconds is 3600, so 3600 passes and 3601 is "too
                // large".
                ulong maximumTimeWindow = checked((ulong)Math.Round(TimeSpan.FromHours(1d).TotalSeconds));
                if (timeWindow > maximumTimeWindow) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = "Prefetch time window is too large.";
                }
            }
        }

        /// <summary>
        /// Estimates a download speed for the current thread count and minimum read size. It is the
        /// same store query as the download validator, but with MaximumReadTime set to 3 seconds.
        /// It returns null before a snapshot is loaded or when the drive is not in the store.
        /// </summary>
        public ulong? RecommendedBPS {
            get {
                ulong? recommended = null;
                using (Main.Store.UsingLockContext(default(Guid?), default(TimeSpan?))) {
                    // The return inside the using still disposes the lock context.
                    if (InitialState == null) {
                        return null;
                    }

                    int? readThreads = GetValue<int?>(IoManagerReadThreadsProperty);
                    ulong minimumReadSize = GetValue<ulong>(SelectedMinimumReadUnitSizeProperty);
                    if (!readThreads.HasValue) {
                        readThreads = 1;
                    }

                    CloudDriveInfo cloudDrive = Main.Store.GetObjects<CloudDriveInfo>(false).FirstOrDefault(CD2 => CD2.Uid == InitialState.Info.Uid);
                    if (cloudDrive != null) {
                        CloudDriveInfo.MinimumDownloadSpeedOptions options = new CloudDriveInfo.MinimumDownloadSpeedOptions();
                        options.OverrideReadThreadCount = readThreads.Value;
                        options.OverrideMinimumReadSize = minimumReadSize;
                        options.MaximumReadTime = TimeSpan.FromSeconds(3d);
                        recommended = cloudDrive.GetEstimatedMinimumDownloadSpeedBPS(Main.Store, options);
                    }
                }

                return recommended;
            }
        }

        /// <summary>
        /// Each read calls RecommendedBPS again, which queries the store again. A null result gives
        /// null text.
        /// </summary>
        public string RecommendedSpeedText {
            get {
                ulong? recommended = RecommendedBPS;
                if (!recommended.HasValue) {
                    return null;
                }

                return string.Format("Minimum recommended download speed: {0}", Str.ToHumanSpeed(recommended.Value, TimeSpan.FromSeconds(1d), true, default(DataSpeedInfo.SpeedTypes)));
            }
        }

        /// <summary>
        /// Hides the recommendation line in the same cases where RecommendedSpeedText is null. This
        /// does another store query.
        /// </summary>
        public Visibility RecommendedSpeedVisibility {
            get {
                if (!RecommendedBPS.HasValue) {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Stops at the first invalid field, checking them in array order, and copies that field's
        /// reason. A validator control that is not attached yet makes the panel invalid with no
        /// reason. The write threshold is checked next, and the minimum read size last.
        /// </summary>
        private void PerformanceLogic_ValidateWeak(object sender, ValidatedControlLogic<Performance, DriveSnapshot>.ValidateEventArgs e) {
            ValidationLogic[] validations = new ValidationLogic[] { _IoManagerReadThreadsValidationLogic, _IoManagerMaximumConnectionsValidationLogic, _IoManagerWriteThreadsValidationLogic, _IoManagerDownloadSpeedValidationLogic, _IoManagerUploadSpeedValidationLogic, _PrefetchTriggerValidationLogic, _PrefetchForwardValidationLogic, _PrefetchTimeWindowValidationLogic, _IoManagerWriteThresholdMinutesValidationLogic };
            foreach (ValidationLogic validation in validations) {
                if (validation == null) {
                    e.Result.IsValid = false;
                    return;
                }

                // This reads each child's stored IsValid. OnChanged re-runs the children, so their
                // results reflect the latest edits.
                if (!validation.IsValid) {
                    e.Result.IsValid = false;
                    e.Result.InvalidReason = validation.InvalidReason;
                    return;
                }
            }

            if (_IoManagerWriteThresholdValidationLogic == null) {
                e.Result.IsValid = false;
                return;
            }

            if (!_IoManagerWriteThresholdValidationLogic.IsValid) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = _IoManagerWriteThresholdValidationLogic.InvalidReason;
                return;
            }

            if (!_IoManagerMinimumReadUnitSizeLogic.IsValid) {
                e.Result.IsValid = false;
                e.Result.InvalidReason = _IoManagerMinimumReadUnitSizeLogic.InvalidReason;
            }
        }

        /// <summary>
        /// After the base change handling, re-runs every attached child validator. A change to one
        /// field can affect another's result: thread count and read size affect the download
        /// minimum, and upload threads affect the connection limit.
        /// </summary>
        protected override void OnChanged() {
            base.OnChanged();
            ValidationLogic[] validations = new ValidationLogic[] { _IoManagerReadThreadsValidationLogic, _IoManagerMaximumConnectionsValidationLogic, _IoManagerWriteThreadsValidationLogic, _IoManagerDownloadSpeedValidationLogic, _IoManagerUploadSpeedValidationLogic, _PrefetchTriggerValidationLogic, _PrefetchForwardValidationLogic, _PrefetchTimeWindowValidationLogic, _IoManagerWriteThresholdMinutesValidationLogic };
            foreach (ValidationLogic validation in validations) {
                if (validation != null) {
                    validation.Validate();
                }
            }

            if (_IoManagerWriteThresholdValidationLogic != null) {
                _IoManagerWriteThresholdValidationLogic.Validate();
            }

            if (_IoManagerMinimumReadUnitSizeLogic != null) {
                _IoManagerMinimumReadUnitSizeLogic.Validate();
            }
        }

        /// <summary>
        /// Both constructors attach the aggregate handler and build the unit labels shown in the
        /// upload and download unit pickers.
        /// </summary>
        public PerformanceLogic() {
            ValidateWeak += PerformanceLogic_ValidateWeak;
            SpeedTypesFactory = new DisplayDataItemFactory<SpeedTypes>(ST => {
                switch (ST) {
                    case SpeedTypes.Mbps: {
                        return "Mbits /s";
                    }

                    case SpeedTypes.Kbps: {
                        return "Kbits /s";
                    }
                }
                // Any other SpeedTypes value is labelled "?"; the speed getters throw on that
                // value.
                return "?";
            });
        }

        /// <summary>
        /// Same setup as the parameterless constructor, after the base class receives the snapshot
        /// the validators read limits from.
        /// </summary>
        public PerformanceLogic(DriveSnapshot InitialState) : base(InitialState) {
            ValidateWeak += PerformanceLogic_ValidateWeak;
            SpeedTypesFactory = new DisplayDataItemFactory<SpeedTypes>(ST => {
                switch (ST) {
                    case SpeedTypes.Mbps: {
                        return "Mbits /s";
                    }

                    case SpeedTypes.Kbps: {
                        return "Kbits /s";
                    }
                }
                return "?";
            });
        }

        /// <summary>
        /// Writes the form values into the options object from InitialState.Options and returns it
        /// with the drive id. Each nullable .Value read throws InvalidOperationException if that
        /// field is empty.
        /// </summary>
        public PerformanceState GetState() {
            PerformanceState state = new PerformanceState();
            state.CloudDriveUid = InitialState.DriveId;
            state.DiskOptions = InitialState.Options;
            CloudDriveOptions options = state.DiskOptions;
            options.IoManagerReadThreads = GetValue<int?>(IoManagerReadThreadsProperty).Value;
            // A disabled connection limit is stored as null rather than the number left in the
            // box.
            if (GetValue<bool>(IoManagerMaximumConnectionsEnabledProperty)) {
                options.IoManagerMaximumConnectionCount = GetValue<int?>(IoManagerMaximumConnectionsProperty);
            } else {
                options.IoManagerMaximumConnectionCount = null;
            }

            // The form's "enabled" flag is stored inverted, as a "disabled" option. The thread
            // count is saved either way.
            options.IoManagerWriteDisabled = !GetValue<bool>(IoManagerWriteThreadsEnabledProperty);
            options.IoManagerWriteThreads = GetValue<int?>(IoManagerWriteThreadsProperty).Value;
            options.IoManagerWriteThreadBackgroundIo = GetValue<bool>(IoManagerWriteThreadsBackgroundIoProperty);
            // Null from either speed property clears the stored limit, meaning throttling is off.
            options.MaximumReadBytesPerSecond = DownloadSpeedBytesPerSecond;
            options.MaximumWriteBytesPerSecond = UploadSpeedBytesPerSecond;
            options.WriteThreshold = GetValue<ulong>(WriteThresholdSelectedProperty);
            // This reads the raw minutes text, not the WriteThresholdMinutes property. The minutes
            // validator only checks it while a threshold is selected, so text that is not a number
            // leaves the options' minutes as they were.
            ulong writeThresholdMinutes;
            if (ulong.TryParse(GetValue<string>(WriteThresholdMinutesProperty), out writeThresholdMinutes)) {
                options.WriteThresholdMinutes = writeThresholdMinutes;
            }
            // The picker's 0 entry is saved as 0, the "off" value that the size validator skips.
            options.MinimumReadSize = GetValue<ulong>(SelectedMinimumReadUnitSizeProperty);
            options.PrefetchDisabled = !GetValue<bool>(PrefetchEnabledProperty);
            // Trigger and forward are entered in MiB and stored in bytes: 4 becomes 4 × 1048576 =
            // 4,194,304. Checked multiplication throws OverflowException on overflow.
            options.PrefetchSequentialBytes = checked(GetValue<ulong?>(PrefetchTriggerProperty).Value * 1048576UL);
            options.PrefetchBytes = checked(GetValue<ulong?>(PrefetchForwardProperty).Value * 1048576UL);
            // The window is entered in seconds and stored in milliseconds: the 3600 maximum
            // becomes 3,600,000.
            options.PrefetchTimeWindowMs = checked(GetValue<ulong?>(PrefetchTimeWindowProperty).Value * 1000UL);
            return state;
        }
    }
}
