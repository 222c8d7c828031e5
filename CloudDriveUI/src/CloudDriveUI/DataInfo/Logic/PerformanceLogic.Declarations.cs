namespace CloudDriveUI.DataInfo.Logic {
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using CloudDriveComm.Info;
    using CoveUtil.DataInfo;

    /// <summary>
    /// The value keys, child validators and caches of the I/O performance logic, and the loading
    /// of the dialog's fields from the drive's options.
    /// </summary>
    internal sealed partial class PerformanceLogic {
        public enum SpeedTypes {
            Mbps,
            Kbps
        }

        private static readonly ulong MaximumWriteThresholdCeiling;
        private static readonly string IoManagerReadThreadsProperty;
        private static readonly string IoManagerMaximumConnectionsEnabledProperty;
        private static readonly string IoManagerMaximumConnectionsVisibilityProperty;
        private static readonly string IoManagerMaximumConnectionsProperty;
        private static readonly string IoManagerWriteThreadsEnabledProperty;
        private static readonly string IoManagerWriteThreadsProperty;
        private static readonly string IoManagerWriteThreadsBackgroundIoProperty;
        private static readonly string IoManagerDownloadThrottlingEnabledProperty;
        private static readonly string IoManagerUploadThrottlingEnabledProperty;
        private static readonly string UploadSpeedTypesProperty;
        private static readonly string SelectedUploadSpeedTypeProperty;
        private static readonly string DownloadSpeedTypesProperty;
        private static readonly string SelectedDownloadSpeedTypeProperty;
        private static readonly string IoManagerDownloadSpeedProperty;
        private static readonly string IoManagerUploadSpeedProperty;
        private static readonly string WriteThresholdsProperty;
        private static readonly string WriteThresholdSelectedProperty;
        private static readonly string WriteThresholdEnabledProperty;
        private static readonly string WriteThresholdMinutesProperty;
        private static readonly string SelectedMinimumReadUnitSizeProperty;
        private static readonly string PrefetchEnabledProperty;
        private static readonly string PrefetchTriggerProperty;
        private static readonly string PrefetchForwardProperty;
        private static readonly string PrefetchTimeWindowProperty;

        private readonly DisplayDataItemFactory<SpeedTypes> SpeedTypesFactory;
        private IEnumerable<ulong> MinimumReadUnitSizesValue;

        private ValidationLogic __IoManagerReadThreadsValidationLogic;
        private ValidationLogic __IoManagerWriteThreadsValidationLogic;
        private ValidationLogic __IoManagerMaximumConnectionsValidationLogic;
        private ValidationLogic __IoManagerDownloadSpeedValidationLogic;
        private ValidationLogic __IoManagerUploadSpeedValidationLogic;
        private SizePickerLogic __IoManagerWriteThresholdValidationLogic;
        private ValidationLogic __IoManagerWriteThresholdMinutesValidationLogic;
        private SizePickerLogic __IoManagerMinimumReadUnitSizeLogic;
        private ValidationLogic __PrefetchTriggerValidationLogic;
        private ValidationLogic __PrefetchForwardValidationLogic;
        private ValidationLogic __PrefetchTimeWindowValidationLogic;

        /// <summary>
        /// The fields show the drive's current options: speeds in Mbit/s or Kbit/s, the prefetch
        /// trigger and forward in MB and its window in seconds, as GetState converts them back.
        /// </summary>
        protected override void InitializeUI() {
            if (InitialState != null) {
                CloudDriveOptions options = InitialState.Options;

                AddIfAbsent(IoManagerReadThreadsProperty, options.IoManagerReadThreads);
                AddIfAbsent(IoManagerMaximumConnectionsEnabledProperty, options.IoManagerMaximumConnectionCount.HasValue);
                AddIfAbsent(IoManagerMaximumConnectionsProperty, options.IoManagerMaximumConnectionCount);
                AddIfAbsent(IoManagerWriteThreadsEnabledProperty, !options.IoManagerWriteDisabled);
                AddIfAbsent(IoManagerWriteThreadsProperty, options.IoManagerWriteThreads);
                AddIfAbsent(IoManagerWriteThreadsBackgroundIoProperty, options.IoManagerWriteThreadBackgroundIo);

                // The setters pick the unit and the throttling flag from the stored bytes/s.
                if (AddIfAbsent(IoManagerDownloadThrottlingEnabledProperty, false)) {
                    DownloadSpeedBytesPerSecond = options.MaximumReadBytesPerSecond;
                }
                if (AddIfAbsent(IoManagerUploadThrottlingEnabledProperty, false)) {
                    UploadSpeedBytesPerSecond = options.MaximumWriteBytesPerSecond;
                }
                AddIfAbsent(DownloadSpeedTypesProperty, new[] { SpeedTypesFactory.Create(SpeedTypes.Mbps), SpeedTypesFactory.Create(SpeedTypes.Kbps) });
                AddIfAbsent(UploadSpeedTypesProperty, new[] { SpeedTypesFactory.Create(SpeedTypes.Mbps), SpeedTypesFactory.Create(SpeedTypes.Kbps) });
                AddIfAbsent(SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));
                AddIfAbsent(SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));

                // The thresholds offered are the minimum download sizes, plus the current one.
                List<ulong> thresholds = MinimumReadUnitSizes.ToList();
                if (!thresholds.Contains(options.WriteThreshold)) {
                    thresholds.Add(options.WriteThreshold);
                }
                AddIfAbsent(WriteThresholdsProperty, thresholds);
                AddIfAbsent(WriteThresholdSelectedProperty, options.WriteThreshold);
                AddIfAbsent(WriteThresholdMinutesProperty, options.WriteThresholdMinutes.ToString());
                AddIfAbsent(SelectedMinimumReadUnitSizeProperty, options.MinimumReadSize.GetValueOrDefault());

                AddIfAbsent(PrefetchEnabledProperty, !options.PrefetchDisabled);
                AddIfAbsent(PrefetchTriggerProperty, options.PrefetchSequentialBytes / 1048576UL);
                AddIfAbsent(PrefetchForwardProperty, options.PrefetchBytes / 1048576UL);
                AddIfAbsent(PrefetchTimeWindowProperty, options.PrefetchTimeWindowMs / 1000UL);

                _IoManagerReadThreadsValidationLogic = Control.ValidationIoManagerReadThreads.Logic;
                _IoManagerWriteThreadsValidationLogic = Control.ValidationIoManagerWriteThreads.Logic;
                _IoManagerMaximumConnectionsValidationLogic = Control.ValidationIoManagerMaximumConnections.Logic;
                _IoManagerDownloadSpeedValidationLogic = Control.ValidationIoManagerDownloadSpeed.Logic;
                _IoManagerUploadSpeedValidationLogic = Control.ValidationIoManagerUploadSpeed.Logic;
                _IoManagerWriteThresholdValidationLogic = Control.SizePickerWriteThreshold.Logic;
                _IoManagerWriteThresholdMinutesValidationLogic = Control.ValidationWriteThresholdMinutes.Logic;
                _IoManagerMinimumReadUnitSizeLogic = Control.SizePickerMinimumReadUnitSize.Logic;
                _PrefetchTriggerValidationLogic = Control.ValidationPrefetchTrigger.Logic;
                _PrefetchForwardValidationLogic = Control.ValidationPrefetchForward.Logic;
                _PrefetchTimeWindowValidationLogic = Control.ValidationPrefetchTimeWindow.Logic;
            }
        }
    }
}
