/*
 * Backs a form of drive performance settings. Each setting lives in a property store keyed by the
 * name strings set in the static constructor, and is read and written through GetValue and
 * SetValue. Most public properties return null whenever their override flag is off. The private
 * validator properties wire each child validation object's ValidateWeak event to a handler here;
 * the overall check runs those children in a fixed order and reports the first failure, while
 * OnChanged re-runs them all once EnableValidation has been called. GetState finally writes the
 * values into the snapshot's options, converting speeds to bytes per second and prefetch values to
 * bytes and milliseconds.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using CoveUtil.DataInfo;
using CloudDriveComm.Info;
using CloudDriveUI.UI;
using CloudDriveUI.UI.Parts;
using System.Windows;
using CoveUtil.Info;
using App.Validation2;

namespace CloudDriveUI.DataInfo.Logic
{
	internal sealed partial class DefaultPerformanceLogic : ValidatedControlLogic<DefaultPerformance, DriveSnapshot>
	{

		/// <summary>
		/// Fills the name strings used as keys for every GetValue and SetValue call below, plus the
		/// write threshold ceiling in bytes (100 × 1024 × 1024).
		/// </summary>
		static DefaultPerformanceLogic ()
		{
			// Read through MaximumWriteThreshold, both for binding and for the limit in the write
			// threshold validator's message.
			MaximumWriteThresholdCeiling = 104857600uL;
			OverrideIoManagerReadThreadsProperty = "OverrideIoManagerReadThreads";
			IoManagerReadThreadsProperty = "IoManagerReadThreads";
			OverrideIoManagerMaximumConnectionsProperty = "OverrideIoManagerMaximumConnections";
			IoManagerMaximumConnectionsVisibilityProperty = "IoManagerMaximumConnectionsVisibility";
			IoManagerMaximumConnectionsProperty = "IoManagerMaximumConnections";
			OverrideIoManagerWriteThreadsProperty = "OverrideIoManagerWriteThreads";
			IoManagerWriteThreadsProperty = "IoManagerWriteThreads";
			IoManagerWriteThreadsBackgroundIoProperty = "IoManagerWriteThreadsBackgroundIo";
			OverrideIoManagerDownloadThrottlingProperty = "OverrideIoManagerDownloadThrottling";
			OverrideIoManagerUploadThrottlingProperty = "OverrideIoManagerUploadThrottling";
			UploadSpeedTypesProperty = "UploadSpeedTypes";
			SelectedUploadSpeedTypeProperty = "SelectedUploadSpeedType";
			DownloadSpeedTypesProperty = "DownloadSpeedTypes";
			SelectedDownloadSpeedTypeProperty = "SelectedDownloadSpeedType";
			IoManagerDownloadSpeedProperty = "IoManagerDownloadSpeed";
			IoManagerUploadSpeedProperty = "IoManagerUploadSpeed";
			OverrideWriteThresholdProperty = "OverrideWriteThreshold";
			WriteThresholdsProperty = "WriteThresholds";
			WriteThresholdSelectedProperty = "WriteThresholdSelected";
			WriteThresholdEnabledProperty = "WriteThresholdEnabled";
			WriteThresholdMinutesProperty = "WriteThresholdMinutes";
			OverrideMinimumReadUnitSizeProperty = "OverrideMinimumReadUnitSize";
			SelectedMinimumReadUnitSizeProperty = "SelectedMinimumReadUnitSize";
			PrefetchOverrideEnabledProperty = "PrefetchOverrideEnabled";
			PrefetchOverrideEnabledTextProperty = "PrefetchOverrideEnabledText";
			PrefetchEnabledProperty = "PrefetchEnabled";
			PrefetchTriggerProperty = "PrefetchTrigger";
			PrefetchForwardProperty = "PrefetchForward";
			PrefetchTimeWindowProperty = "PrefetchTimeWindow";
		}

		/// <summary>
		/// Returns the read thread count only while its override is checked, so callers see null
		/// for an unchecked override even if a number is still stored; the setter ignores null and
		/// keeps the last number.
		/// </summary>
		public int? IoManagerReadThreads
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerReadThreadsProperty) ? GetValue<int?> (IoManagerReadThreadsProperty) : default(int?);
			}
			set
			{
				if (value != null)
				{
					SetValue<int> (IoManagerReadThreadsProperty, value.Value);
				}
			}
		}

		/// <summary>
		/// Same rules as IoManagerReadThreads, for the write thread count and its own override
		/// flag.
		/// </summary>
		public int? IoManagerWriteThreads
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerWriteThreadsProperty) ? GetValue<int?> (IoManagerWriteThreadsProperty) : default(int?);
			}
			set
			{
				if (value != null)
				{
					SetValue<int> (IoManagerWriteThreadsProperty, value.Value);
				}
			}
		}

		/// <summary>
		/// Shares the write threads override flag, so background I/O is reported only while write
		/// threads are overridden.
		/// </summary>
		public bool? IoManagerWriteThreadsBackgroundIo
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerWriteThreadsProperty) ? new bool? (GetValue<bool> (IoManagerWriteThreadsBackgroundIoProperty)) : default(bool?);
			}
			set
			{
				if (value != null)
				{
					SetValue<bool> (IoManagerWriteThreadsBackgroundIoProperty, value.Value);
				}
			}
		}

		/// <summary>
		/// Unlike the thread counts, the setter also stores null, clearing the number.
		/// </summary>
		public int? IoManagerMaximumConnections
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerMaximumConnectionsProperty) ? GetValue<int?> (IoManagerMaximumConnectionsProperty) : default(int?);
			}
			set
			{
				SetValue<int?> (IoManagerMaximumConnectionsProperty, value);
			}
		}

		/// <summary>
		/// Returns the raw number as typed in the selected unit, not bytes;
		/// DownloadSpeedBytesPerSecond does the conversion.
		/// </summary>
		public ulong? IoManagerDownloadSpeed
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerDownloadThrottlingProperty) ? GetValue<ulong?> (IoManagerDownloadSpeedProperty) : default(ulong?);
			}
			set
			{
				SetValue<ulong?> (IoManagerDownloadSpeedProperty, value);
			}
		}

		public ulong? IoManagerUploadSpeed
		{
			get
			{
				return GetValue<bool> (OverrideIoManagerUploadThrottlingProperty) ? GetValue<ulong?> (IoManagerUploadSpeedProperty) : default(ulong?);
			}
			set
			{
				SetValue<ulong?> (IoManagerUploadSpeedProperty, value);
			}
		}

		/// <summary>
		/// Converts the stored upload number and unit to bytes per second by dividing bits by 8: 8
		/// Mbps gives 8 × 1,000,000 / 8 = 1,000,000, and 8 Kbps gives 1,000. The result is null
		/// when throttling is off or no number is stored.
		/// </summary>
		public ulong? UploadSpeedBytesPerSecond
		{
			get
			{
				ulong? T = null;
				if (!GetValue<bool> (OverrideIoManagerUploadThrottlingProperty))
				{
					return T;
				}
				ulong? ioManagerUploadSpeed = GetValue<ulong?> (IoManagerUploadSpeedProperty);
				// The unit item is fetched before the null check but only dereferenced after it,
				// so it matters only when a number is present.
				DisplayDataItem<SpeedTypes> displayDataItem = GetValue<DisplayDataItem<SpeedTypes>> (SelectedUploadSpeedTypeProperty);
				if (ioManagerUploadSpeed == null)
				{
					return T;
				}
				SpeedTypes dataItem = displayDataItem.Item;
				switch (dataItem)
				{
				case SpeedTypes.Mbps:
					// The checked multiplication makes a number large enough to overflow ulong
					// throw OverflowException instead of wrapping.
					T = new ulong? (checked (ioManagerUploadSpeed.Value * 1000uL * 1000uL * 1uL) / 8uL);
					return T;
				case SpeedTypes.Kbps:
					T = new ulong? (checked (ioManagerUploadSpeed.Value * 1000uL * 1uL) / 8uL);
					return T;
				default:
					// Any unit other than the two known ones throws, and so does the validator
					// that reads this getter.
					throw new NotSupportedException ("Speed type unknown.");
				}
			}
			set
			{
				// Null means no limit: throttling is switched off, and the stored number and unit
				// are left as they were.
				if (value == null)
				{
					SetValue<bool> (OverrideIoManagerUploadThrottlingProperty, false);
					return;
				}
				SetValue<bool> (OverrideIoManagerUploadThrottlingProperty, true);
				// Works in bits (bytes × 8); checked multiplication throws OverflowException above
				// ulong.MaxValue / 8.
				ulong num = checked (value.Value * 8uL);
				// Mbps is picked only when the bit rate is a whole number of megabits, otherwise
				// Kbps. For example, 125,000 B/s is 1,000,000 bits and is stored as 1 Mbps. 1,000
				// B/s is 8,000 bits and is stored as 8 Kbps. 1,001 B/s is 8,008 bits, which the
				// integer division stores as 8 Kbps, and it reads back as 1,000.
				if (num % 1000000uL == 0uL)
				{
					SetValue (SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create (SpeedTypes.Mbps));
					SetValue<ulong?> (IoManagerUploadSpeedProperty, num / 1000000uL);
				}
				else
				{
					SetValue (SelectedUploadSpeedTypeProperty, SpeedTypesFactory.Create (SpeedTypes.Kbps));
					SetValue<ulong?> (IoManagerUploadSpeedProperty, num / 1000uL);
				}
			}
		}

		/// <summary>
		/// Same conversion as UploadSpeedBytesPerSecond, using the download number, unit and
		/// override flag.
		/// </summary>
		public ulong? DownloadSpeedBytesPerSecond
		{
			get
			{
				ulong? T = null;
				if (!GetValue<bool> (OverrideIoManagerDownloadThrottlingProperty))
				{
					return T;
				}
				ulong? ioManagerDownloadSpeed = GetValue<ulong?> (IoManagerDownloadSpeedProperty);
				DisplayDataItem<SpeedTypes> displayDataItem = GetValue<DisplayDataItem<SpeedTypes>> (SelectedDownloadSpeedTypeProperty);
				if (ioManagerDownloadSpeed == null)
				{
					return T;
				}
				SpeedTypes dataItem = displayDataItem.Item;
				switch (dataItem)
				{
				case SpeedTypes.Mbps:
					T = new ulong? (checked (ioManagerDownloadSpeed.Value * 1000uL * 1000uL * 1uL) / 8uL);
					return T;
				case SpeedTypes.Kbps:
					T = new ulong? (checked (ioManagerDownloadSpeed.Value * 1000uL * 1uL) / 8uL);
					return T;
				default:
					throw new NotSupportedException ("Speed type unknown.");
				}
			}
			// Mirrors the upload setter: null turns throttling off; otherwise the bit rate is
			// stored as whole Mbps when divisible by 1,000,000 and as truncated Kbps otherwise.
			set
			{
				if (value == null)
				{
					SetValue<bool> (OverrideIoManagerDownloadThrottlingProperty, false);
					return;
				}
				SetValue<bool> (OverrideIoManagerDownloadThrottlingProperty, true);
				ulong num = checked (value.Value * 8uL);
				if (num % 1000000uL == 0uL)
				{
					SetValue (SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create (SpeedTypes.Mbps));
					SetValue<ulong?> (IoManagerDownloadSpeedProperty, num / 1000000uL);
				}
				else
				{
					SetValue (SelectedDownloadSpeedTypeProperty, SpeedTypesFactory.Create (SpeedTypes.Kbps));
					SetValue<ulong?> (IoManagerDownloadSpeedProperty, num / 1000uL);
				}
			}
		}

		/// <summary>
		/// A selected threshold of 0 counts as disabled; any positive size enables it.
		/// </summary>
		public bool WriteThresholdEnabled
		{
			get
			{
				return (Conversions.ToDecimal(GetValue<ulong> (WriteThresholdSelectedProperty)) > 0m);
			}
		}

		/// <summary>
		/// Reads as empty while the selected threshold is 0, which is also when the minutes
		/// validator skips its check; the setter stores whatever text it is given.
		/// </summary>
		public string WriteThresholdMinutes
		{
			get
			{
				return (Conversions.ToDecimal(GetValue<ulong> (WriteThresholdSelectedProperty)) == 0m) ? "" : GetValue<string> (WriteThresholdMinutesProperty);
			}
			set
			{
				SetValue<string> (WriteThresholdMinutesProperty, value);
			}
		}

		public string WriteThresholdTooltip
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder ();
				stringBuilder.AppendLine ("When enabled, uploading will not occur until a certain amount of data needs to be uploaded or a certain amount of time elapses since the data was first written to the drive (whichever happens first).");
				stringBuilder.AppendLine ();
				stringBuilder.Append ("This can prevent constant uploading on drives that are being updated frequently.");
				return stringBuilder.ToString ();
			}
		}

		/// <summary>
		/// Builds the choice list once and caches it in MinimumReadUnitSizesValue. The list holds
		/// 0, then 1 to 9 MiB in steps of 1 MiB, then 10 to 100 MiB in steps of 10 MiB: 20 entries
		/// in all, each in bytes. Its largest entry, 104,857,600, equals the upper limit the
		/// minimum read size validator allows.
		/// </summary>
		public IEnumerable<ulong> MinimumReadUnitSizes
		{
			get
			{
				if (MinimumReadUnitSizesValue == null)
				{
					List<ulong> list = new List<ulong> ();
					list.Add (0uL);
					int num = 1;
					do
					{
						// For example, num 3 gives 3 × 1024 × 1024 = 3,145,728 bytes.
						long num2 = checked ((long)((ulong)num * 1024uL * 1024uL));
						list.Add ((ulong)num2);
						num = checked (num + 1);
					}
					while (num <= 9);
					// The second range steps by 10, so after 9 MiB come 10 MiB, 20 MiB and so on
					// up to 100 MiB.
					int num3 = 10;
					do
					{
						long num4 = checked ((long)((ulong)num3 * 1024uL * 1024uL));
						list.Add ((ulong)num4);
						num3 = checked (num3 + 10);
					}
					while (num3 <= 100);
					MinimumReadUnitSizesValue = list;
				}
				return MinimumReadUnitSizesValue;
			}
		}

		public string MinimumReadUnitSizeTooltip
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder ();
				stringBuilder.AppendLine ("When enabled, StableBit CloudDrive will always try to download at least");
				stringBuilder.AppendLine ("this much data from the storage provider, even if the amount of data that's");
				stringBuilder.AppendLine ("currently being read from the cloud drive is less.");
				stringBuilder.AppendLine ();
				stringBuilder.AppendLine ("The excess data will be stored in the local cache with a lower priority");
				stringBuilder.AppendLine ("for future use.");
				stringBuilder.AppendLine ();
				stringBuilder.AppendLine ("Increasing this setting may lower the number of download requests that are");
				stringBuilder.AppendLine ("made to the storage provider, but it may also decrease the responsiveness of");
				stringBuilder.Append ("the cloud drive.");
				return stringBuilder.ToString ();
			}
		}

		/// <summary>
		/// Each validator property like this one swaps its backing field under a lock on the
		/// instance. It detaches the handler from the old validation object before attaching it to
		/// the new one, so a replaced object stops calling back into this class, and setting the
		/// same object twice never attaches the handler twice.
		/// </summary>
		private ValidationLogic _IoManagerReadThreadsValidationLogic
		{
			get
			{
				return __IoManagerReadThreadsValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerReadThreadsValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerReadThreadsValidationLogic = __IoManagerReadThreadsValidationLogic;
				if (_IoManagerReadThreadsValidationLogic != null)
				{
					_IoManagerReadThreadsValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerReadThreadsValidationLogic = value;
				_IoManagerReadThreadsValidationLogic = __IoManagerReadThreadsValidationLogic;
				if (_IoManagerReadThreadsValidationLogic != null)
				{
					_IoManagerReadThreadsValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Same detach-then-attach swap, tied to the write threads handler.
		/// </summary>
		private ValidationLogic _IoManagerWriteThreadsValidationLogic
		{
			get
			{
				return __IoManagerWriteThreadsValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerWriteThreadsValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerWriteThreadsValidationLogic = __IoManagerWriteThreadsValidationLogic;
				if (_IoManagerWriteThreadsValidationLogic != null)
				{
					_IoManagerWriteThreadsValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerWriteThreadsValidationLogic = value;
				_IoManagerWriteThreadsValidationLogic = __IoManagerWriteThreadsValidationLogic;
				if (_IoManagerWriteThreadsValidationLogic != null)
				{
					_IoManagerWriteThreadsValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the maximum connections handler.
		/// </summary>
		private ValidationLogic _IoManagerMaximumConnectionsValidationLogic
		{
			get
			{
				return __IoManagerMaximumConnectionsValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerMaximumConnectionsValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerMaximumConnectionsValidationLogic = __IoManagerMaximumConnectionsValidationLogic;
				if (_IoManagerMaximumConnectionsValidationLogic != null)
				{
					_IoManagerMaximumConnectionsValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerMaximumConnectionsValidationLogic = value;
				_IoManagerMaximumConnectionsValidationLogic = __IoManagerMaximumConnectionsValidationLogic;
				if (_IoManagerMaximumConnectionsValidationLogic != null)
				{
					_IoManagerMaximumConnectionsValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Checks the read thread count only while its override is on: a stored null fails as not a
		/// number, and any value below 1 fails. An unchecked override always passes.
		/// </summary>
		private void _IoManagerReadThreadsValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideIoManagerReadThreadsProperty))
			{
				int? ioManagerReadThreads = GetValue<int?> (IoManagerReadThreadsProperty);
				if (ioManagerReadThreads == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Download threads must be a number.";
				}
				else
				{
					ioManagerReadThreads = GetValue<int?> (IoManagerReadThreadsProperty);
					if (ioManagerReadThreads < 1)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Download threads cannot be less than 1.";
					}
				}
			}
		}

		/// <summary>
		/// Same rules as the download threads handler, applied to the write thread count.
		/// </summary>
		private void _IoManagerWriteThreadsValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideIoManagerWriteThreadsProperty))
			{
				int? ioManagerWriteThreads = GetValue<int?> (IoManagerWriteThreadsProperty);
				if (ioManagerWriteThreads == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Upload threads must be a number.";
				}
				else
				{
					ioManagerWriteThreads = GetValue<int?> (IoManagerWriteThreadsProperty);
					if (ioManagerWriteThreads < 1)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Upload threads cannot be less than 1.";
					}
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the download speed handler.
		/// </summary>
		private ValidationLogic _IoManagerDownloadSpeedValidationLogic
		{
			get
			{
				return __IoManagerDownloadSpeedValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerDownloadSpeedValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerDownloadSpeedValidationLogic = __IoManagerDownloadSpeedValidationLogic;
				if (_IoManagerDownloadSpeedValidationLogic != null)
				{
					_IoManagerDownloadSpeedValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerDownloadSpeedValidationLogic = value;
				_IoManagerDownloadSpeedValidationLogic = __IoManagerDownloadSpeedValidationLogic;
				if (_IoManagerDownloadSpeedValidationLogic != null)
				{
					_IoManagerDownloadSpeedValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the upload speed handler.
		/// </summary>
		private ValidationLogic _IoManagerUploadSpeedValidationLogic
		{
			get
			{
				return __IoManagerUploadSpeedValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerUploadSpeedValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerUploadSpeedValidationLogic = __IoManagerUploadSpeedValidationLogic;
				if (_IoManagerUploadSpeedValidationLogic != null)
				{
					_IoManagerUploadSpeedValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerUploadSpeedValidationLogic = value;
				_IoManagerUploadSpeedValidationLogic = __IoManagerUploadSpeedValidationLogic;
				if (_IoManagerUploadSpeedValidationLogic != null)
				{
					_IoManagerUploadSpeedValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Goes through DownloadSpeedBytesPerSecond, so it fails when throttling is on but no
		/// number is stored. The numeric range is not checked here.
		/// </summary>
		private void _IoManagerDownloadSpeedValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideIoManagerDownloadThrottlingProperty))
			{
				ulong? downloadSpeedBytesPerSecond = DownloadSpeedBytesPerSecond;
				if (downloadSpeedBytesPerSecond == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Download speed not specified.";
				}
			}
		}

		/// <summary>
		/// Upload counterpart of the download speed handler, using UploadSpeedBytesPerSecond.
		/// </summary>
		private void _IoManagerUploadSpeedValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideIoManagerUploadThrottlingProperty))
			{
				ulong? uploadSpeedBytesPerSecond = UploadSpeedBytesPerSecond;
				if (uploadSpeedBytesPerSecond == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Upload speed not specified.";
				}
			}
		}

		public ulong MaximumWriteThreshold
		{
			get
			{
				return MaximumWriteThresholdCeiling;
			}
		}

		/// <summary>
		/// Same swap, but for a size picker object whose event carries a SizeSelector.
		/// </summary>
		private SizePickerLogic _IoManagerWriteThresholdValidationLogic
		{
			get
			{
				return __IoManagerWriteThresholdValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> value2 = _IoManagerWriteThresholdValidationLogic_ValidateWeak;
				SizePickerLogic _IoManagerWriteThresholdValidationLogic = __IoManagerWriteThresholdValidationLogic;
				if (_IoManagerWriteThresholdValidationLogic != null)
				{
					_IoManagerWriteThresholdValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerWriteThresholdValidationLogic = value;
				_IoManagerWriteThresholdValidationLogic = __IoManagerWriteThresholdValidationLogic;
				if (_IoManagerWriteThresholdValidationLogic != null)
				{
					_IoManagerWriteThresholdValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Reads the size from the control's write threshold picker rather than from the property
		/// store. With the override on, it fails when nothing is picked or when the pick exceeds
		/// MaximumWriteThreshold; the limit is formatted through DataSizeInfo for the message.
		/// </summary>
		private void _IoManagerWriteThresholdValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideWriteThresholdProperty))
			{
				ulong? selectedSize = base.Control.SizePickerWriteThreshold.SelectedSize;
				if (selectedSize == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Upload threshold not specified.";
				}
				else
				{
					selectedSize = base.Control.SizePickerWriteThreshold.SelectedSize;
					if (selectedSize.Value > MaximumWriteThreshold)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = string.Format ("Upload threshold cannot be greater than {0}.", new DataSizeInfo (MaximumWriteThreshold, false));
					}
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the write threshold minutes handler.
		/// </summary>
		private ValidationLogic _IoManagerWriteThresholdMinutesValidationLogic
		{
			get
			{
				return __IoManagerWriteThresholdMinutesValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _IoManagerWriteThresholdMinutesValidationLogic_ValidateWeak;
				ValidationLogic _IoManagerWriteThresholdMinutesValidationLogic = __IoManagerWriteThresholdMinutesValidationLogic;
				if (_IoManagerWriteThresholdMinutesValidationLogic != null)
				{
					_IoManagerWriteThresholdMinutesValidationLogic.ValidateWeak -= value2;
				}
				__IoManagerWriteThresholdMinutesValidationLogic = value;
				_IoManagerWriteThresholdMinutesValidationLogic = __IoManagerWriteThresholdMinutesValidationLogic;
				if (_IoManagerWriteThresholdMinutesValidationLogic != null)
				{
					_IoManagerWriteThresholdMinutesValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Runs only when the threshold override is on and a non-zero threshold is selected.
		/// ulong.TryParse rejects empty text, negative numbers, fractions and anything above
		/// ulong.MaxValue, so "15" passes while "", "-1" and "1.5" fail.
		/// </summary>
		private void _IoManagerWriteThresholdMinutesValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideWriteThresholdProperty) && !(Conversions.ToDecimal(GetValue<ulong> (WriteThresholdSelectedProperty)) == 0m))
			{
				ulong num;
				if (!ulong.TryParse (WriteThresholdMinutes, out num))
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = string.Format ("Write threshold minutes must be 0 or a positive number less than or equal to {0}.", ulong.MaxValue);
				}
			}
		}

		/// <summary>
		/// With its override on, maximum connections fail in three cases: the count is null, the
		/// write threads override is unchecked, or the count is not strictly greater than the write
		/// threads. For example, 5 write threads with 5 connections fails, and with 6 connections
		/// it passes.
		/// </summary>
		private void _IoManagerMaximumConnectionsValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideIoManagerMaximumConnectionsProperty))
			{
				int? num = GetValue<int?> (IoManagerMaximumConnectionsProperty);
				if (num == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Maximum connections must be a number.";
					return;
				}
				bool value = GetValue<bool> (OverrideIoManagerWriteThreadsProperty);
				int? value2 = GetValue<int?> (IoManagerWriteThreadsProperty);
				if (!value)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "When specifying maximum connections, upload threads must be specified as well.";
					return;
				}
				// When write threads are overridden but empty, the comparison is skipped; the
				// write threads handler reports that case instead.
				if (value && value2 != null && num <= value2.Value)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Maximum connections must be greater than the upload threads.";
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the minimum read size handler.
		/// </summary>
		private SizePickerLogic _IoManagerMinimumReadUnitSizeLogic
		{
			get
			{
				return __IoManagerMinimumReadUnitSizeLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs> value2 = _IoManagerMinimumReadUnitSizeLogic_ValidateWeak;
				SizePickerLogic _IoManagerMinimumReadUnitSizeLogic = __IoManagerMinimumReadUnitSizeLogic;
				if (_IoManagerMinimumReadUnitSizeLogic != null)
				{
					_IoManagerMinimumReadUnitSizeLogic.ValidateWeak -= value2;
				}
				__IoManagerMinimumReadUnitSizeLogic = value;
				_IoManagerMinimumReadUnitSizeLogic = __IoManagerMinimumReadUnitSizeLogic;
				if (_IoManagerMinimumReadUnitSizeLogic != null)
				{
					_IoManagerMinimumReadUnitSizeLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Uses the picker passed in the event arguments. Zero and an empty pick both pass; only
		/// sizes above 104,857,600 bytes (100 × 1024 × 1024, the 100 MB in the message) fail.
		/// </summary>
		private void _IoManagerMinimumReadUnitSizeLogic_ValidateWeak (object sender, ValidatedControlLogic<SizeSelector, object>.ValidateEventArgs e)
		{
			if (GetValue<bool> (OverrideMinimumReadUnitSizeProperty))
			{
				ulong? selectedSize = e.UIControl.SelectedSize;
				decimal? num = (selectedSize == null) ? default(decimal?) : new decimal?(new decimal (selectedSize.Value));
				// A lifted comparison with null is false, so an empty pick enters this branch and
				// then passes the greater-than test below as well.
				if (!(num == 0m))
				{
					num = ((selectedSize == null) ? default(decimal?) : new decimal?(new decimal (selectedSize.Value)));
					decimal num2 = new decimal (104857600L);
					if (num > num2)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = "Minimum download size cannot be greater than 100 MB.";
					}
				}
			}
		}

		/// <summary>
		/// Treats a null override the same as false, so the prefetch values count as enabled only
		/// when prefetch is explicitly switched on.
		/// </summary>
		public bool PrefetchEnabled
		{
			get
			{
				bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
				return prefetchOverrideEnabled.GetValueOrDefault ();
			}
		}

		/// <summary>
		/// This and PrefetchStatusVisibility are opposites, so exactly one of the values area and
		/// the status text is visible.
		/// </summary>
		public Visibility PrefetchValuesVisibility
		{
			get
			{
				return PrefetchEnabled ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		public Visibility PrefetchStatusVisibility
		{
			get
			{
				return PrefetchEnabled ? Visibility.Collapsed : Visibility.Visible;
			}
		}

		/// <summary>
		/// Tri-state text: null gives "[use defaults]", false gives "[disabled]", and true gives
		/// empty, since the values are shown instead.
		/// </summary>
		public string PrefetchStatusText
		{
			get
			{
				string T = "";
				bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
				if (prefetchOverrideEnabled == null)
				{
					T = "[use defaults]";
				}
				else if (!(prefetchOverrideEnabled == true))
				{
					T = "[disabled]";
				}
				return T;
			}
		}

		/// <summary>
		/// Null unless prefetch is explicitly on; the setter stores the value even while it is off.
		/// GetState treats this number as MiB.
		/// </summary>
		public ulong? PrefetchTrigger
		{
			get
			{
				return PrefetchEnabled ? GetValue<ulong?> (PrefetchTriggerProperty) : default(ulong?);
			}
			set
			{
				SetValue<ulong?> (PrefetchTriggerProperty, value);
			}
		}

		/// <summary>
		/// Same rules as PrefetchTrigger; also treated as MiB by GetState.
		/// </summary>
		public ulong? PrefetchForward
		{
			get
			{
				return PrefetchEnabled ? GetValue<ulong?> (PrefetchForwardProperty) : default(ulong?);
			}
			set
			{
				SetValue<ulong?> (PrefetchForwardProperty, value);
			}
		}

		/// <summary>
		/// Same rules as PrefetchTrigger, but GetState treats this number as seconds.
		/// </summary>
		public ulong? PrefetchTimeWindow
		{
			get
			{
				return PrefetchEnabled ? GetValue<ulong?> (PrefetchTimeWindowProperty) : default(ulong?);
			}
			set
			{
				SetValue<ulong?> (PrefetchTimeWindowProperty, value);
			}
		}

		/// <summary>
		/// Same swap, tied to the prefetch trigger handler.
		/// </summary>
		private ValidationLogic _PrefetchTriggerValidationLogic
		{
			get
			{
				return __PrefetchTriggerValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _PrefetchTriggerValidationLogic_ValidateWeak;
				ValidationLogic _PrefetchTriggerValidationLogic = __PrefetchTriggerValidationLogic;
				if (_PrefetchTriggerValidationLogic != null)
				{
					_PrefetchTriggerValidationLogic.ValidateWeak -= value2;
				}
				__PrefetchTriggerValidationLogic = value;
				_PrefetchTriggerValidationLogic = __PrefetchTriggerValidationLogic;
				if (_PrefetchTriggerValidationLogic != null)
				{
					_PrefetchTriggerValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the prefetch forward handler.
		/// </summary>
		private ValidationLogic _PrefetchForwardValidationLogic
		{
			get
			{
				return __PrefetchForwardValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _PrefetchForwardValidationLogic_ValidateWeak;
				ValidationLogic _PrefetchForwardValidationLogic = __PrefetchForwardValidationLogic;
				if (_PrefetchForwardValidationLogic != null)
				{
					_PrefetchForwardValidationLogic.ValidateWeak -= value2;
				}
				__PrefetchForwardValidationLogic = value;
				_PrefetchForwardValidationLogic = __PrefetchForwardValidationLogic;
				if (_PrefetchForwardValidationLogic != null)
				{
					_PrefetchForwardValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Same swap, tied to the prefetch time window handler.
		/// </summary>
		private ValidationLogic _PrefetchTimeWindowValidationLogic
		{
			get
			{
				return __PrefetchTimeWindowValidationLogic;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler<ValidatedControlLogic<Validation, object>.ValidateEventArgs> value2 = _PrefetchTimeWindowValidationLogic_ValidateWeak;
				ValidationLogic _PrefetchTimeWindowValidationLogic = __PrefetchTimeWindowValidationLogic;
				if (_PrefetchTimeWindowValidationLogic != null)
				{
					_PrefetchTimeWindowValidationLogic.ValidateWeak -= value2;
				}
				__PrefetchTimeWindowValidationLogic = value;
				_PrefetchTimeWindowValidationLogic = __PrefetchTimeWindowValidationLogic;
				if (_PrefetchTimeWindowValidationLogic != null)
				{
					_PrefetchTimeWindowValidationLogic.ValidateWeak += value2;
				}
			}
		}

		/// <summary>
		/// Runs only when prefetch is explicitly on. A null trigger fails here and then reaches the
		/// lower bound test, where the lifted null &lt; 1 is false, so the "must be a number"
		/// reason is kept. A value of 0 fails as not greater than 0.
		/// </summary>
		private void _PrefetchTriggerValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
			if (prefetchOverrideEnabled != null && prefetchOverrideEnabled.Value)
			{
				ulong? prefetchTrigger = PrefetchTrigger;
				if (prefetchTrigger == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch trigger must be a number.";
				}
				prefetchTrigger = PrefetchTrigger;
				decimal? num = (prefetchTrigger == null) ? default(decimal?) : new decimal?(new decimal (prefetchTrigger.GetValueOrDefault()));
				// decimal(1, 0, 0, false, 0) is the value 1, so the smallest accepted number is 1.
				decimal num2 = new decimal (1, 0, 0, false, 0);
				if (num < num2)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch trigger must be > 0.";
				}
			}
		}

		/// <summary>
		/// Same null and lower bound rules as the trigger handler, applied to the forward amount.
		/// </summary>
		private void _PrefetchForwardValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
			if (prefetchOverrideEnabled != null && prefetchOverrideEnabled.Value)
			{
				ulong? prefetchForward = PrefetchForward;
				if (prefetchForward == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch forward must be a number.";
				}
				prefetchForward = PrefetchForward;
				decimal? num = (prefetchForward == null) ? default(decimal?) : new decimal?(new decimal (prefetchForward.GetValueOrDefault()));
				decimal num2 = new decimal (1, 0, 0, false, 0);
				if (num < num2)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch forward must be > 0.";
				}
			}
		}

		/// <summary>
		/// Applies the same null and lower bound rules, and the window may not exceed one hour in
		/// seconds: 3600 passes and 3601 fails. A null window is false in both later comparisons,
		/// so its "must be a number" reason stands.
		/// </summary>
		private void _PrefetchTimeWindowValidationLogic_ValidateWeak (object sender, ValidatedControlLogic<Validation, object>.ValidateEventArgs e)
		{
			bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
			if (prefetchOverrideEnabled != null && prefetchOverrideEnabled.Value)
			{
				ulong? prefetchTimeWindow = PrefetchTimeWindow;
				if (prefetchTimeWindow == null)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch time window must be a number.";
				}
				prefetchTimeWindow = PrefetchTimeWindow;
				decimal? num = (prefetchTimeWindow == null) ? default(decimal?) : new decimal?(new decimal (prefetchTimeWindow.GetValueOrDefault()));
				decimal num2 = new decimal (1, 0, 0, false, 0);
				if (num < num2)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch time window must be > 0.";
				}
				prefetchTimeWindow = PrefetchTimeWindow;
				// TimeSpan.FromHours(1).TotalSeconds is 3600.0, which is rounded and cast to 3600.
				ulong maximumTimeWindow = checked ((ulong)Math.Round(TimeSpan.FromHours (1.0).TotalSeconds));
				if (prefetchTimeWindow > maximumTimeWindow)
				{
					e.Result.IsValid = false;
					e.Result.InvalidReason = "Prefetch time window is too large.";
				}
			}
		}

		/// <summary>
		/// Always collapsed; nothing in this class changes it.
		/// </summary>
		public Visibility RecommendedSpeedVisibility
		{
			get
			{
				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Overall check, raised through this object's own ValidateWeak, and it does nothing until
		/// EnableValidation. It validates the nine children in a fixed order and stops at the first
		/// failure, copying that child's reason. After that it validates the write threshold picker
		/// and then the minimum read size picker, again reporting the first failure.
		/// </summary>
		private void DefaultPerformanceLogic_ValidateWeak (object sender, ValidateEventArgs e)
		{
			if (_ValidationEnabled)
			{
				ValidationLogic[] array = new ValidationLogic[9]
				{
					_IoManagerReadThreadsValidationLogic,
					_IoManagerMaximumConnectionsValidationLogic,
					_IoManagerWriteThreadsValidationLogic,
					_IoManagerDownloadSpeedValidationLogic,
					_IoManagerUploadSpeedValidationLogic,
					_PrefetchTriggerValidationLogic,
					_PrefetchForwardValidationLogic,
					_PrefetchTimeWindowValidationLogic,
					_IoManagerWriteThresholdMinutesValidationLogic
				};
				int index = 0;
				while (true)
				{
					if (index >= array.Length)
					{
						if (_IoManagerWriteThresholdValidationLogic == null)
						{
							e.Result.IsValid = false;
							break;
						}
						_IoManagerWriteThresholdValidationLogic.Validate ();
						_IoManagerMinimumReadUnitSizeLogic.Validate ();
						if (!_IoManagerWriteThresholdValidationLogic.IsValid)
						{
							e.Result.IsValid = false;
							e.Result.InvalidReason = _IoManagerWriteThresholdValidationLogic.InvalidReason;
							break;
						}
						if (_IoManagerMinimumReadUnitSizeLogic.IsValid)
						{
							break;
						}
						e.Result.IsValid = false;
						e.Result.InvalidReason = _IoManagerMinimumReadUnitSizeLogic.InvalidReason;
						break;
					}
					ValidationLogic validationLogic = array[index];
					// A child that has not been assigned fails the whole check with no reason set,
					// so the result stays invalid until every validator property has been wired.
					if (validationLogic == null)
					{
						e.Result.IsValid = false;
						break;
					}
					validationLogic.Validate ();
					if (!validationLogic.IsValid)
					{
						e.Result.IsValid = false;
						e.Result.InvalidReason = validationLogic.InvalidReason;
						break;
					}
					index = checked (index + 1);
				}
			}
		}

		/// <summary>
		/// Until this is called, both the overall check and OnChanged skip all validators, so
		/// changes made before it trigger no validation.
		/// </summary>
		public void EnableValidation ()
		{
			_ValidationEnabled = true;
		}

		/// <summary>
		/// After the base change handling, re-runs every assigned validator. Unlike the overall
		/// check, it does not stop at the first failure, so each field's own validation state is
		/// refreshed after any change. Unassigned validators are skipped.
		/// </summary>
		protected override void OnChanged ()
		{
			base.OnChanged ();
			if (_ValidationEnabled)
			{
				ValidationLogic[] array = new ValidationLogic[9]
				{
					_IoManagerReadThreadsValidationLogic,
					_IoManagerMaximumConnectionsValidationLogic,
					_IoManagerWriteThreadsValidationLogic,
					_IoManagerDownloadSpeedValidationLogic,
					_IoManagerUploadSpeedValidationLogic,
					_PrefetchTriggerValidationLogic,
					_PrefetchForwardValidationLogic,
					_PrefetchTimeWindowValidationLogic,
					_IoManagerWriteThresholdMinutesValidationLogic
				};
				for (int i = 0; i < array.Length; i = checked (i + 1))
				{
					ValidationLogic validationLogic = array[i];
					if (validationLogic != null)
					{
						validationLogic.Validate ();
					}
				}
				if (_IoManagerWriteThresholdValidationLogic != null)
				{
					_IoManagerWriteThresholdValidationLogic.Validate ();
				}
				if (_IoManagerMinimumReadUnitSizeLogic != null)
				{
					_IoManagerMinimumReadUnitSizeLogic.Validate ();
				}
			}
		}

		/// <summary>
		/// Both constructors subscribe the overall check to this object's ValidateWeak and build
		/// the unit factory used by the speed setters; validation starts switched off.
		/// </summary>
		public DefaultPerformanceLogic ()
		{
			ValidateWeak += new EventHandler<ValidateEventArgs>(DefaultPerformanceLogic_ValidateWeak);
			// Maps each speed unit to its display label; an unknown unit shows "?".
			SpeedTypesFactory = new DisplayDataItemFactory<SpeedTypes> ((SpeedTypes ST) =>
			{
				switch (ST)
				{
				case SpeedTypes.Mbps:
					return "Mbits /s";
				case SpeedTypes.Kbps:
					return "Kbits /s";
				default:
					return "?";
				}
			});
			_ValidationEnabled = false;
		}

		/// <summary>
		/// Same setup as the parameterless constructor, with the snapshot passed to the base class.
		/// </summary>
		public DefaultPerformanceLogic (DriveSnapshot InitialState) : base (InitialState)
		{
			ValidateWeak += new EventHandler<ValidateEventArgs>(DefaultPerformanceLogic_ValidateWeak);
			SpeedTypesFactory = new DisplayDataItemFactory<SpeedTypes> ((SpeedTypes ST) =>
			{
				switch (ST)
				{
				case SpeedTypes.Mbps:
					return "Mbits /s";
				case SpeedTypes.Kbps:
					return "Kbits /s";
				default:
					return "?";
				}
			});
			_ValidationEnabled = false;
		}

		/// <summary>
		/// Writes the current values into the snapshot's CloudDriveOptions and returns them in a
		/// new state object. The .Value reads throw InvalidOperationException on a missing number,
		/// so passing validation is a precondition: the validators reject each null these reads
		/// would dereference.
		/// </summary>
		public DefaultPerformanceState GetState ()
		{
			DefaultPerformanceState defaultPerformanceState = new DefaultPerformanceState ();
			defaultPerformanceState.DiskOptions = InitialState.Options;
			CloudDriveOptions diskOptions = defaultPerformanceState.DiskOptions;
			if (GetValue<bool> (OverrideIoManagerReadThreadsProperty))
			{
				diskOptions.IoManagerReadThreads = GetValue<int?> (IoManagerReadThreadsProperty).Value;
			}
			else
			{
				// An unchecked override writes 0 as the thread count.
				diskOptions.IoManagerReadThreads = 0;
			}
			if (GetValue<bool> (OverrideIoManagerWriteThreadsProperty))
			{
				diskOptions.IoManagerWriteThreads = GetValue<int?> (IoManagerWriteThreadsProperty).Value;
				diskOptions.IoManagerWriteThreadBackgroundIo = GetValue<bool> (IoManagerWriteThreadsBackgroundIoProperty);
			}
			else
			{
				diskOptions.IoManagerWriteThreads = 0;
				// An unchecked write threads override also resets background I/O to true.
				diskOptions.IoManagerWriteThreadBackgroundIo = true;
			}
			if (GetValue<bool> (OverrideIoManagerMaximumConnectionsProperty))
			{
				diskOptions.IoManagerMaximumConnectionCount = GetValue<int?> (IoManagerMaximumConnectionsProperty);
			}
			else
			{
				diskOptions.IoManagerMaximumConnectionCount = null;
			}
			// These getters return null when throttling is off, so the options then carry no speed
			// limit.
			diskOptions.MaximumReadBytesPerSecond = DownloadSpeedBytesPerSecond;
			diskOptions.MaximumWriteBytesPerSecond = UploadSpeedBytesPerSecond;
			if (GetValue<bool> (OverrideWriteThresholdProperty))
			{
				diskOptions.OverrideWriteThreshold = true;
				// The selected size is stored as is, including 0.
				diskOptions.WriteThreshold = GetValue<ulong> (WriteThresholdSelectedProperty);
				// The minutes validator only checks this when a threshold above zero is selected,
				// so text that is not a number leaves the snapshot's minutes as they were.
				ulong writeThresholdMinutes;
				if (ulong.TryParse (GetValue<string> (WriteThresholdMinutesProperty), out writeThresholdMinutes))
				{
					diskOptions.WriteThresholdMinutes = writeThresholdMinutes;
				}
			}
			else
			{
				// Only the flag is cleared; the threshold size and minutes keep whatever the
				// options already held.
				diskOptions.OverrideWriteThreshold = false;
			}
			if (GetValue<bool> (OverrideMinimumReadUnitSizeProperty))
			{
				diskOptions.OverrideMinimumReadSize = true;
				diskOptions.MinimumReadSize = new ulong? (GetValue<ulong> (SelectedMinimumReadUnitSizeProperty));
			}
			else
			{
				// Only the flag is cleared; MinimumReadSize keeps its previous value.
				diskOptions.OverrideMinimumReadSize = false;
			}
			// Three states: null leaves prefetch not overridden, false overrides it with prefetch
			// disabled, and true overrides it and writes the three values.
			bool? prefetchOverrideEnabled = GetValue<bool?> (PrefetchOverrideEnabledProperty);
			if (prefetchOverrideEnabled != null)
			{
				diskOptions.OverridePrefetch = true;
				if (prefetchOverrideEnabled.Value)
				{
					diskOptions.PrefetchDisabled = false;
					// Trigger and forward are entered in MiB and stored in bytes, and the window
					// is entered in seconds and stored in milliseconds. For example, trigger 10
					// gives 10,485,760 bytes and window 30 gives 30,000 ms. The checked
					// multiplication throws on overflow.
					diskOptions.PrefetchSequentialBytes = checked (GetValue<ulong?> (PrefetchTriggerProperty).Value * 1048576uL);
					diskOptions.PrefetchBytes = checked (GetValue<ulong?> (PrefetchForwardProperty).Value * 1048576uL);
					diskOptions.PrefetchTimeWindowMs = checked (GetValue<ulong?> (PrefetchTimeWindowProperty).Value * 1000uL);
				}
				else
				{
					diskOptions.PrefetchDisabled = true;
				}
			}
			else
			{
				diskOptions.OverridePrefetch = false;
			}
			return defaultPerformanceState;
		}

		public sealed partial class DefaultPerformanceState
		{
			public DefaultPerformanceState ()
			{
			}
		}
	}

}
