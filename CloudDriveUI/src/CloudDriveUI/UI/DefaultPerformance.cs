using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using CloudDriveComm;
using CloudDriveUI;
using CloudDriveUI.DataInfo.Logic;
using App.Validation2;
using Binding;
using CloudDriveDialogs;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.UI
{
	[DesignerGenerated]
	internal sealed class DefaultPerformance : Window, IComponentConnector
	{
		private DefaultPerformance _DefaultDiskPerformance;

		private Grid _PanelMain;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationIoManagerReadThreads;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationIoManagerWriteThreads;

		private CheckBox _CheckBoxWriteThreadsBackgroundIo;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationIoManagerMaximumConnections;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationIoManagerDownloadSpeed;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationIoManagerUploadSpeed;

		private global::CloudDriveUI.UI.Parts.SizeSelector _SizePickerWriteThreshold;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationWriteThresholdMinutes;

		private global::CloudDriveUI.UI.Parts.SizeSelector _SizePickerMinimumReadUnitSize;

		private CheckBox _CheckBoxPrefetch;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationPrefetchTrigger;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationPrefetchTimeWindow;

		private global::CloudDriveUI.UI.Parts.Validation _ValidationPrefetchForward;

		private Grid _PanelConnect;

		private Button _ButtonSave;

		private bool _contentLoaded;

		internal DefaultPerformanceLogic Logic
		{
			get
			{
				return (DefaultPerformanceLogic)FindResource("PerformanceLogic");
			}
			set
			{
				Logic.CopyFrom(value);
			}
		}

		public DefaultPerformance(DynamicLogic InitialLogic = null)
		{
			InitializeComponent();
			WindowStateManager.Register(this, null, null, false);
			WindowResourceRegistrar.Register(this, "PerformanceLogic", InitialLogic);
			WindowTracker.Register(this);
		}

		private void ButtonSave_Click(object sender, RoutedEventArgs e)
		{
			ButtonSave.Focus();
			Logic.EnableValidation();
			Logic.Validate();
			if (!Logic.IsValid)
			{
				MessageDialogs.ShowMessage(Logic.InvalidReason, null);
			}
			else
			{
				try
				{
					DefaultPerformanceLogic.DefaultPerformanceState state = Logic.GetState();
					Comm1.Create().SetDiskOptions(Guid.Empty, state.DiskOptions);
					base.DialogResult = true;
					Close();
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					MessageDialogs.ShowError(My.Resources.ResourceUI.General_ErrorSaving, ex);
					ProjectData.ClearProjectError();
				}
			}
		}

		internal DefaultPerformance DefaultDiskPerformance
		{
			get
			{
				return _DefaultDiskPerformance;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DefaultDiskPerformance = value;
			}
		}

		internal Grid PanelMain
		{
			get
			{
				return _PanelMain;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelMain = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationIoManagerReadThreads
		{
			get
			{
				return _ValidationIoManagerReadThreads;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationIoManagerReadThreads = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationIoManagerWriteThreads
		{
			get
			{
				return _ValidationIoManagerWriteThreads;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationIoManagerWriteThreads = value;
			}
		}

		internal CheckBox CheckBoxWriteThreadsBackgroundIo
		{
			get
			{
				return _CheckBoxWriteThreadsBackgroundIo;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CheckBoxWriteThreadsBackgroundIo = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationIoManagerMaximumConnections
		{
			get
			{
				return _ValidationIoManagerMaximumConnections;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationIoManagerMaximumConnections = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationIoManagerDownloadSpeed
		{
			get
			{
				return _ValidationIoManagerDownloadSpeed;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationIoManagerDownloadSpeed = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationIoManagerUploadSpeed
		{
			get
			{
				return _ValidationIoManagerUploadSpeed;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationIoManagerUploadSpeed = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.SizeSelector SizePickerWriteThreshold
		{
			get
			{
				return _SizePickerWriteThreshold;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_SizePickerWriteThreshold = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationWriteThresholdMinutes
		{
			get
			{
				return _ValidationWriteThresholdMinutes;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationWriteThresholdMinutes = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.SizeSelector SizePickerMinimumReadUnitSize
		{
			get
			{
				return _SizePickerMinimumReadUnitSize;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_SizePickerMinimumReadUnitSize = value;
			}
		}

		internal CheckBox CheckBoxPrefetch
		{
			get
			{
				return _CheckBoxPrefetch;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CheckBoxPrefetch = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationPrefetchTrigger
		{
			get
			{
				return _ValidationPrefetchTrigger;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationPrefetchTrigger = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationPrefetchTimeWindow
		{
			get
			{
				return _ValidationPrefetchTimeWindow;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationPrefetchTimeWindow = value;
			}
		}

		internal global::CloudDriveUI.UI.Parts.Validation ValidationPrefetchForward
		{
			get
			{
				return _ValidationPrefetchForward;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ValidationPrefetchForward = value;
			}
		}

		internal Grid PanelConnect
		{
			get
			{
				return _PanelConnect;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelConnect = value;
			}
		}

		internal Button ButtonSave
		{
			get
			{
				return _ButtonSave;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ButtonSave = value;
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		public void InitializeComponent()
		{
			if (!_contentLoaded)
			{
				_contentLoaded = true;
				Uri resourceLocator = new Uri("/CloudDrive.UI;component/ui/defaultperformance.xaml", UriKind.Relative);
				Application.LoadComponent(this, resourceLocator);
			}
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[DebuggerNonUserCode]
		internal Delegate _CreateDelegate(Type delegateType, string handler)
		{
			return Delegate.CreateDelegate(delegateType, this, handler);
		}

		[GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DebuggerNonUserCode]
		public void Connect(int connectionId, object target)
		{
			switch (connectionId)
			{
			default:
				_contentLoaded = true;
				break;
			case 1:
				DefaultDiskPerformance = (DefaultPerformance)target;
				break;
			case 2:
				PanelMain = (Grid)target;
				break;
			case 3:
				ValidationIoManagerReadThreads = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 4:
				ValidationIoManagerWriteThreads = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 5:
				CheckBoxWriteThreadsBackgroundIo = (CheckBox)target;
				break;
			case 6:
				ValidationIoManagerMaximumConnections = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 7:
				ValidationIoManagerDownloadSpeed = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 8:
				ValidationIoManagerUploadSpeed = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 9:
				SizePickerWriteThreshold = (global::CloudDriveUI.UI.Parts.SizeSelector)target;
				break;
			case 10:
				ValidationWriteThresholdMinutes = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 11:
				SizePickerMinimumReadUnitSize = (global::CloudDriveUI.UI.Parts.SizeSelector)target;
				break;
			case 12:
				CheckBoxPrefetch = (CheckBox)target;
				break;
			case 13:
				ValidationPrefetchTrigger = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 14:
				ValidationPrefetchTimeWindow = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 15:
				ValidationPrefetchForward = (global::CloudDriveUI.UI.Parts.Validation)target;
				break;
			case 16:
				PanelConnect = (Grid)target;
				break;
			case 17:
				ButtonSave = (Button)target;
				ButtonSave.Click += ButtonSave_Click;
				break;
			}
		}
	}
}
