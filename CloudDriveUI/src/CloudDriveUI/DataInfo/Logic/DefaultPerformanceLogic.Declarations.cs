using System.Collections.Generic;
using System.Linq;
using CloudDriveComm.Info;
using CoveUtil.DataInfo;

namespace CloudDriveUI.DataInfo.Logic
{
	/// <summary>
	/// The value keys, child validators and caches of the default I/O performance logic, and the
	/// loading of the dialog's fields from the global options.
	/// </summary>
	internal sealed partial class DefaultPerformanceLogic
	{
		public enum SpeedTypes
		{
			Mbps,
			Kbps
		}

		private static readonly ulong MaximumWriteThresholdCeiling;
		private static readonly string OverrideIoManagerReadThreadsProperty;
		private static readonly string IoManagerReadThreadsProperty;
		private static readonly string OverrideIoManagerMaximumConnectionsProperty;
		private static readonly string IoManagerMaximumConnectionsVisibilityProperty;
		private static readonly string IoManagerMaximumConnectionsProperty;
		private static readonly string OverrideIoManagerWriteThreadsProperty;
		private static readonly string IoManagerWriteThreadsProperty;
		private static readonly string IoManagerWriteThreadsBackgroundIoProperty;
		private static readonly string OverrideIoManagerDownloadThrottlingProperty;
		private static readonly string OverrideIoManagerUploadThrottlingProperty;
		private static readonly string UploadSpeedTypesProperty;
		private static readonly string SelectedUploadSpeedTypeProperty;
		private static readonly string DownloadSpeedTypesProperty;
		private static readonly string SelectedDownloadSpeedTypeProperty;
		private static readonly string IoManagerDownloadSpeedProperty;
		private static readonly string IoManagerUploadSpeedProperty;
		private static readonly string OverrideWriteThresholdProperty;
		private static readonly string WriteThresholdsProperty;
		private static readonly string WriteThresholdSelectedProperty;
		private static readonly string WriteThresholdEnabledProperty;
		private static readonly string WriteThresholdMinutesProperty;
		private static readonly string OverrideMinimumReadUnitSizeProperty;
		private static readonly string SelectedMinimumReadUnitSizeProperty;
		private static readonly string PrefetchOverrideEnabledProperty;
		private static readonly string PrefetchOverrideEnabledTextProperty;
		private static readonly string PrefetchEnabledProperty;
		private static readonly string PrefetchTriggerProperty;
		private static readonly string PrefetchForwardProperty;
		private static readonly string PrefetchTimeWindowProperty;

		private readonly DisplayDataItemFactory<SpeedTypes> SpeedTypesFactory;
		private IEnumerable<ulong> MinimumReadUnitSizesValue;
		private bool _ValidationEnabled;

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

		public sealed partial class DefaultPerformanceState
		{
			public CloudDriveOptions DiskOptions;
		}

		/// <summary>
		/// Each group starts with its override as the global options hold it: thread counts of 0
		/// and no connection limit or speed mean no override, as GetState writes them; prefetch
		/// without an override reads as "use defaults".
		/// </summary>
		protected override void InitializeUI()
		{
			if (InitialState != null)
			{
				CloudDriveOptions Options = InitialState.Options;

				AddIfAbsent(OverrideIoManagerReadThreadsProperty, Options.IoManagerReadThreads != 0);
				AddIfAbsent(IoManagerReadThreadsProperty, Options.IoManagerReadThreads);
				AddIfAbsent(OverrideIoManagerWriteThreadsProperty, Options.IoManagerWriteThreads != 0);
				AddIfAbsent(IoManagerWriteThreadsProperty, Options.IoManagerWriteThreads);
				AddIfAbsent(IoManagerWriteThreadsBackgroundIoProperty, Options.IoManagerWriteThreadBackgroundIo);
				AddIfAbsent(OverrideIoManagerMaximumConnectionsProperty, Options.IoManagerMaximumConnectionCount.HasValue);
				AddIfAbsent(IoManagerMaximumConnectionsProperty, Options.IoManagerMaximumConnectionCount);

				// The setters pick the unit and the override flag from the stored bytes/s.
				if (AddIfAbsent(OverrideIoManagerDownloadThrottlingProperty, false))
					DownloadSpeedBytesPerSecond = Options.MaximumReadBytesPerSecond;
				if (AddIfAbsent(OverrideIoManagerUploadThrottlingProperty, false))
					UploadSpeedBytesPerSecond = Options.MaximumWriteBytesPerSecond;
				AddIfAbsent(DownloadSpeedTypesProperty, new[] { SpeedTypesFactory.Create(SpeedTypes.Mbps), SpeedTypesFactory.Create(SpeedTypes.Kbps) });
				AddIfAbsent(UploadSpeedTypesProperty, new[] { SpeedTypesFactory.Create(SpeedTypes.Mbps), SpeedTypesFactory.Create(SpeedTypes.Kbps) });
				AddIfAbsent(SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));
				AddIfAbsent(SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create(SpeedTypes.Mbps));

				// The thresholds offered are the minimum download sizes, plus the current one.
				List<ulong> Thresholds = MinimumReadUnitSizes.ToList();
				if (!Thresholds.Contains(Options.WriteThreshold))
					Thresholds.Add(Options.WriteThreshold);
				AddIfAbsent(OverrideWriteThresholdProperty, Options.OverrideWriteThreshold);
				AddIfAbsent(WriteThresholdsProperty, Thresholds);
				AddIfAbsent(WriteThresholdSelectedProperty, Options.WriteThreshold);
				AddIfAbsent(WriteThresholdMinutesProperty, Options.WriteThresholdMinutes.ToString());
				AddIfAbsent(OverrideMinimumReadUnitSizeProperty, Options.OverrideMinimumReadSize);
				AddIfAbsent(SelectedMinimumReadUnitSizeProperty, Options.MinimumReadSize.GetValueOrDefault());

				AddIfAbsent(PrefetchOverrideEnabledProperty, Options.OverridePrefetch ? !Options.PrefetchDisabled : (bool?)null);
				AddIfAbsent(PrefetchTriggerProperty, Options.PrefetchSequentialBytes / 1048576UL);
				AddIfAbsent(PrefetchForwardProperty, Options.PrefetchBytes / 1048576UL);
				AddIfAbsent(PrefetchTimeWindowProperty, Options.PrefetchTimeWindowMs / 1000UL);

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
