/*
 * Turns the service connection and licensing state into booleans, Visibility values and strings
 * for a WPF view. Each getter reads live sources on every call: Main.ServiceState,
 * Main.SerializationError, Main.Update's licence status, the store's ActivationId and ConnectInfo
 * objects, and Comm's connection type. The only remembered state is the booting edge: IsBooting
 * keeps its last result in _wasBooting and moves _indeterminateUntil, which
 * IsProgressIndeterminate compares with the clock. Service state changes, Main.Update property
 * changes, boot timer ticks and IsShowingUpdateDialog writes all raise change for every public
 * instance property, so bindings re-read everything. Only BootingText's getter starts or stops
 * that timer.
 */
using CloudDriveUI.UI;
using CloudDriveUI.UI.Model;
using CoveUtil;
using CoveUtil.Actions;
using CoveUtil.DataInfo;
using CoveUtil.OmniStore.Accessors;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Timers;
using System.Windows;

namespace CloudDriveUI.DataInfo
{
	public sealed class ServiceConnectionDataInfo : BaseDataInfo, IWeakEventListener
	{
		/// <summary>
		/// Set to 60 seconds in the static constructor. ConnectionHelpVisibility shows help only
		/// after connecting has lasted longer than this.
		/// </summary>
		private static readonly TimeSpan ConnectionHelpDelay;

		private DateTime _createdAt;

		/// <summary>
		/// Used by IsBooting when booting ends, to raise IsProgressIndeterminate later so the view
		/// re-reads it after _indeterminateUntil has passed.
		/// </summary>
		private DelayedAction _indeterminateAction;

		/// <summary>
		/// Holds the result of the previous IsBooting read. It starts true, so the first read that
		/// finds nothing booting counts as booting having just ended.
		/// </summary>
		private bool _wasBooting;

		/// <summary>
		/// Progress shows as indeterminate until this moment. It is DateTime.MaxValue while booting
		/// and now plus one second once booting ends.
		/// </summary>
		private DateTime _indeterminateUntil;

		/// <summary>
		/// While true, NeedsLicenseWizard is also true for licence states outside its listed five.
		/// </summary>
		private bool _isShowingUpdateDialog;

		/// <summary>
		/// Assign through the BootTimer property, never this field, so the Elapsed handler moves to
		/// the new timer.
		/// </summary>
		[AccessedThroughProperty("BootTimer")]
		private System.Timers.Timer _bootTimer;

		/// <summary>
		/// IsInitializing stays true while the store has no ActivationId object.
		/// </summary>
		private SingleItem<CloudDriveComm.Info.ActivationId> _activationId;

		public bool IsConnecting
		{
			get
			{
				// A Stopped service state is reported as connecting. ConnectingFor then measures
				// the time since the last successful ping.
				bool result = Main.ServiceState == CloudDriveComm.Comm.ServiceStates.Stopped;
				return result;
			}
		}

		public bool IsStarting
		{
			get
			{
				bool result = Main.ServiceState == CloudDriveComm.Comm.ServiceStates.Starting;
				return result;
			}
		}

		public bool IsErrorStarting
		{
			get
			{
				bool result = Main.ServiceState == CloudDriveComm.Comm.ServiceStates.ErrorStarting;
				return result;
			}
		}

		public bool IsRebootRequired
		{
			get
			{
				bool result = Main.ServiceState == CloudDriveComm.Comm.ServiceStates.NeedsReboot;
				return result;
			}
		}

		public bool IsInvalidCredentials
		{
			get
			{
				bool result = Main.ServiceState == CloudDriveComm.Comm.ServiceStates.NotAuthenticated;
				return result;
			}
		}

		private bool IsRemoteConnection
		{
			get
			{
				// A remote connection hides the local licence controls and leaves
				// InvalidRemoteLicenseVisibility as the licence message.
				bool result = CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Remote;
				return result;
			}
		}

		public bool IsSerializationError
		{
			get
			{
				// VB string comparison treats null as "", so both null and an empty string mean no
				// serialization error.
				bool result = Operators.CompareString(Main.SerializationError, "", false) != 0;
				return result;
			}
		}

		public bool IsBooting
		{
			get
			{
				int result;
				// A needed licence wizard counts as booting only while the trial has not expired.
				// For example, with a TrialExpired status and every other term false, this
				// evaluates to false.
				if (IsConnecting || IsStarting || IsErrorStarting || IsRebootRequired || IsInitializing || IsSerializationError || (NeedsLicenseWizard && !IsTrialExpired) || IsLicenseInvalid || IsCloudStoreInitialSynchronization)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
				bool flag = (byte)result != 0;
				bool num = _wasBooting;
				// Booting has just ended. Progress stays indeterminate for one more second, and
				// the queued raise makes the view read the new value. Example: ending at
				// 10:00:00.000 keeps it indeterminate until 10:00:01.000.
				if (num && !flag)
				{
					_indeterminateUntil = DateAndTime.Now + TimeSpan.FromMilliseconds(1000.0);
					_indeterminateAction.CallSoon((Action)delegate
					{
						RaiseChanged("IsProgressIndeterminate");
					});
				}
				else if (!num && flag)
				{
					// Booting has just begun. Progress is indeterminate with no end until the next
					// falling edge.
					_indeterminateUntil = DateTime.MaxValue;
					RaiseChanged("IsProgressIndeterminate");
				}
				// This must follow both edge checks. Every read of IsBooting, including through
				// the two visibilities below, consumes an edge.
				_wasBooting = flag;
				bool result2 = flag;
				return result2;
			}
		}

		public Visibility BootingVisibility
		{
			get
			{
				Visibility result;
				if (IsBooting)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility NotBootingVisibility
		{
			get
			{
				Visibility result;
				if (IsBooting)
				{
					result = Visibility.Collapsed;
				}
				else
				{
					result = Visibility.Visible;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public bool IsBootingNonLicense
		{
			get
			{
				int result;
				// Same terms as IsBooting without the licence ones, and with no edge tracking, so
				// reading it has no side effects.
				if (!IsConnecting && !IsStarting && !IsErrorStarting && !IsRebootRequired && !IsInitializing && !IsSerializationError)
				{
					result = (IsCloudStoreInitialSynchronization ? 1 : 0);
				}
				else
				{
					result = 1;
				}
				bool result2 = (byte)result != 0;
				return result2;
			}
		}

		public Visibility BootingNonLicenseVisibility
		{
			get
			{
				Visibility result;
				if (IsBootingNonLicense)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility NotBootingNonLicenseVisibility
		{
			get
			{
				Visibility result;
				if (IsBootingNonLicense)
				{
					result = Visibility.Collapsed;
				}
				else
				{
					result = Visibility.Visible;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public bool IsProgressIndeterminate
		{
			get
			{
				// With _indeterminateUntil at MaxValue this stays true until IsBooting sees
				// booting end.
				bool result = DateTime.Compare(DateAndTime.Now, _indeterminateUntil) < 0;
				return result;
			}
		}

		public Visibility ProgressVisibility
		{
			get
			{
				Visibility result;
				// Any error, reboot or credential state hides progress. Otherwise progress shows
				// while initializing or syncing, or when no licence action is pending. Example:
				// Ready, not initializing, not syncing, TrialExpired status gives
				// NeedsLicenseWizard true, so Collapsed.
				if (!IsErrorStarting && !IsSerializationError && !IsRebootRequired && !IsInvalidCredentials && (IsInitializing || IsCloudStoreInitialSynchronization || IsCloudLicenseInitialSynchronization || (!NeedsLicenseWizard && !IsLicenseInvalid)))
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public TimeSpan ConnectingFor
		{
			get
			{
				// Measured from the last successful ping, not from when connecting began.
				TimeSpan result = DateAndTime.Now - CloudDriveComm.Comm.LastSuccessfulPing;
				return result;
			}
		}

		public string BootingText
		{
			get
			{
				string result;
				// Synchronizing text takes precedence over starting and connecting. Those two
				// states start the one-second timer so the elapsed time in the text refreshes;
				// every other state stops it.
				if (IsCloudStoreInitialSynchronization || IsCloudLicenseInitialSynchronization)
				{
					result = string.Format(My.Resources.ResourceUI.ServiceConnectionDataInfo_SynchronizingSettings);
				}
				else if (IsStarting)
				{
					BootTimer.Start();
					// Elapsed time is appended only when BootStartedAt has been set past MinValue
					// and lies in the past. Otherwise the plain starting text is shown.
					if (DateTime.Compare(Main.BootStartedAt, DateTime.MinValue) > 0 && DateAndTime.Now - Main.BootStartedAt > TimeSpan.Zero)
					{
						result = string.Format(My.Resources.ResourceUI.ServiceConnectionDataInfo_StartingService + " ({0})", Str.ToHumanTimespan(DateAndTime.Now - Main.BootStartedAt, Str.TimespanForms.Normal));
					}
					else
					{
						result = string.Format(My.Resources.ResourceUI.ServiceConnectionDataInfo_StartingService);
					}
				}
				else if (IsConnecting)
				{
					BootTimer.Start();
					// The elapsed suffix counts from the last successful ping via ConnectingFor.
					result = string.Format(My.Resources.ResourceUI.ServiceConnectionDataInfo_ConnectingToService + " ({0})", Str.ToHumanTimespan(ConnectingFor, Str.TimespanForms.Normal));
				}
				else
				{
					BootTimer.Stop();
					if (IsInitializing)
					{
						result = My.Resources.ResourceUI.ServiceConnectionDataInfo_Initializing;
					}
					else
					{
						result = My.Resources.ResourceUI.ServiceConnectionDataInfo_OneMoment;
					}
				}
				string result2 = result;
				return result2;
			}
		}

		public Visibility ConnectionHelpVisibility
		{
			get
			{
				Visibility result;
				// Example: with the last ping 75 seconds ago, 75 s exceeds 60 s, so help is
				// Visible. At 30 seconds it stays Collapsed.
				if (IsConnecting && ConnectingFor > ConnectionHelpDelay)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility ErrorConnectingVisibility
		{
			get
			{
				Visibility result;
				if (IsErrorStarting)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility RebootVisibility
		{
			get
			{
				Visibility result;
				if (IsRebootRequired)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility InvalidCredentialsVisibility
		{
			get
			{
				Visibility result;
				if (IsInvalidCredentials)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility SerializationHelpVisibility
		{
			get
			{
				Visibility result;
				if (IsSerializationError)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public string InvalidCredentialsText
		{
			get
			{
				string text;
				// The user name fills the resource's format argument. It comes from explicit
				// client credentials when set, else the current Windows identity. When a specific
				// computer is being connected, its name and a blank line come first.
				IComputer connectingComputer = Main.Computers.ConnectingComputer;
				if (connectingComputer != null)
				{
					if (CloudDriveComm.Comm.ClientCredentials != null)
					{
						text = string.Format(connectingComputer.Name + "\r\n\r\n" + My.Resources.ResourceUI.Boot_InvalidCredentials, CloudDriveComm.Comm.ClientCredentials.UserName);
					}
					else
					{
						text = string.Format(connectingComputer.Name + "\r\n\r\n" + My.Resources.ResourceUI.Boot_InvalidCredentials, WindowsIdentity.GetCurrent().Name);
					}
				}
				else if (CloudDriveComm.Comm.ClientCredentials != null)
				{
					text = string.Format(My.Resources.ResourceUI.Boot_InvalidCredentials, CloudDriveComm.Comm.ClientCredentials.UserName);
				}
				else
				{
					text = string.Format(My.Resources.ResourceUI.Boot_InvalidCredentials, WindowsIdentity.GetCurrent().Name);
				}
				string result = text;
				return result;
			}
		}

		public bool IsInitializing
		{
			get
			{
				bool result;
				// True until both an ActivationId exists and Main.Update has a licence status.
				if (_activationId.Item != null)
				{
					App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
					result = (!status.HasValue ? true : false);
				}
				else
				{
					result = true;
				}
				return result;
			}
		}

		public bool NeedsLicenseWizard
		{
			get
			{
				bool result;
				// Unknown status never asks for the wizard. The five listed states always do, and
				// any other state does only while the update dialog is showing.
				App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
				if (!status.HasValue)
				{
					result = false;
				}
				else
				{
					status = Main.Update.Status;
					App.Licensing2.Licensing3.LicenseState value = status.Value;
					int num;
					switch (value.GetState())
					{
					case App.Licensing2.Licensing3.LicenseStates.NoLicense:
					case App.Licensing2.Licensing3.LicenseStates.TrialExpired:
					case App.Licensing2.Licensing3.LicenseStates.DifferentVersion:
					case App.Licensing2.Licensing3.LicenseStates.NeedsTransfer:
					case App.Licensing2.Licensing3.LicenseStates.InvalidLicense:
						num = 1;
						break;
					default:
						num = (IsShowingUpdateDialog ? 1 : 0);
						break;
					}
					result = ((byte)num != 0);
				}
				return result;
			}
		}

		public bool Cloud
		{
			get
			{
				bool result;
				// False unless a licence status is known and the update check item reports cloud
				// updates. A null item also gives false.
				App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
				if (!status.HasValue)
				{
					result = false;
				}
				else
				{
					CloudDriveComm.Info.UpdateCheckInfo item = Main.Update.Item;
					int cloudUpdates;
					if ((object)item == null)
					{
						cloudUpdates = 0;
					}
					else
					{
						cloudUpdates = (item.CloudUpdates ? 1 : 0);
					}
					result = ((byte)cloudUpdates != 0);
				}
				return result;
			}
		}

		public bool IsTrialExpired
		{
			get
			{
				App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
				int result;
				if (!status.HasValue)
				{
					result = 0;
				}
				else
				{
					status = Main.Update.Status;
					App.Licensing2.Licensing3.LicenseState value = status.Value;
					result = ((value.GetState() == App.Licensing2.Licensing3.LicenseStates.TrialExpired) ? 1 : 0);
				}
				bool result2 = (byte)result != 0;
				return result2;
			}
		}

		public Visibility NeedLicenseWizardVisibility
		{
			get
			{
				Visibility result;
				// Checks run in order: syncing, remote, not Ready, then licence need. The first
				// three each collapse the wizard.
				if (!IsCloudStoreInitialSynchronization && !IsCloudLicenseInitialSynchronization)
				{
					if (IsRemoteConnection)
					{
						result = Visibility.Collapsed;
					}
					else if (Main.ServiceState != CloudDriveComm.Comm.ServiceStates.Ready)
					{
						result = Visibility.Collapsed;
					}
					else if (!IsInitializing && NeedsLicenseWizard)
					{
						result = Visibility.Visible;
					}
					else
					{
						result = Visibility.Collapsed;
					}
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility NeedLicenseWizardGetLicenseVisibility
		{
			get
			{
				Visibility result;
				if (IsRemoteConnection)
				{
					result = Visibility.Collapsed;
				}
				else if (Main.ServiceState != CloudDriveComm.Comm.ServiceStates.Ready)
				{
					result = Visibility.Collapsed;
				}
				else if (!IsInitializing && NeedsLicenseWizard && !Cloud)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility NeedLicenseWizardCloudVisibility
		{
			get
			{
				Visibility result;
				if (IsRemoteConnection)
				{
					result = Visibility.Collapsed;
				}
				else if (Main.ServiceState != CloudDriveComm.Comm.ServiceStates.Ready)
				{
					result = Visibility.Collapsed;
				}
				else if (!IsInitializing && NeedsLicenseWizard)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility NeedLicenseWizardSeparatorVisibility
		{
			get
			{
				Visibility result;
				// Given the line above, this is visible exactly when both buttons are, which means
				// whenever the get-licence button is. Example: Ready, local, licence needed, Cloud
				// false gives Visible.
				if (NeedLicenseWizardGetLicenseVisibility == Visibility.Visible && NeedLicenseWizardCloudVisibility == Visibility.Visible)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public Visibility InvalidRemoteLicenseVisibility
		{
			get
			{
				Visibility result;
				if (Main.ServiceState != CloudDriveComm.Comm.ServiceStates.Ready)
				{
					result = Visibility.Collapsed;
				}
				else if (!IsInitializing && NeedsLicenseWizard && IsRemoteConnection)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public bool IsLicenseInvalid
		{
			get
			{
				bool result2 = false;
				return result2;
			}
		}

		public Visibility InvalidLicenseVisibility
		{
			get
			{
				Visibility result;
				if (IsRemoteConnection)
				{
					result = Visibility.Collapsed;
				}
				else if (IsLicenseInvalid)
				{
					result = Visibility.Visible;
				}
				else
				{
					result = Visibility.Collapsed;
				}
				Visibility result2 = result;
				return result2;
			}
		}

		public string GetUpdateText
		{
			get
			{
				string result;
				// With no update check item, the generic text is used whatever the status. With an
				// item but no status, the text is empty.
				if (Main.Update.Item == null)
				{
					result = My.Resources.ResourceUI.ServiceConnectionDataInfo_GetTrialEnterRetail;
				}
				else
				{
					App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
					if (!status.HasValue)
					{
						result = "";
					}
					else
					{
						App.Licensing2.Licensing3.LicenseState value = status.Value;
						App.Licensing2.Licensing3.LicenseStates state = value.GetState();
						switch (state)
						{
						default:
							result = My.Resources.ResourceUI.ServiceConnectionDataInfo_GetTrialEnterRetail;
							break;
						case App.Licensing2.Licensing3.LicenseStates.InvalidLicense:
							result = My.Resources.ResourceUI.ServiceConnectionDataInfo_NoValidLicense;
							break;
						case App.Licensing2.Licensing3.LicenseStates.DifferentVersion:
							result = My.Resources.ResourceUI.ServiceConnectionDataInfo_LicenseForDifferentVersionGetTrialEnterRetail;
							break;
						case App.Licensing2.Licensing3.LicenseStates.TrialExpired:
							result = My.Resources.ResourceUI.ServiceConnectionDataInfo_TrialExpired;
							break;
						case App.Licensing2.Licensing3.LicenseStates.NeedsTransfer:
							result = My.Resources.ResourceUI.ServiceConnectionDataInfo_NeedsTransfer;
							break;
						}
					}
				}
				string result2 = result;
				return result2;
			}
		}

		public string GetUpdateButtonText
		{
			get
			{
				string result;
				if (Main.Update.Item == null)
				{
					result = My.Resources.ResourceUI.ServiceConnectionDataInfo_GetLicense;
				}
				else
				{
					App.Licensing2.Licensing3.LicenseState? status = Main.Update.Status;
					if (!status.HasValue)
					{
						// Same case as the empty text above: an item but no status yields a null
						// button text.
						result = null;
					}
					else
					{
						status = Main.Update.Status;
						App.Licensing2.Licensing3.LicenseState value = status.Value;
						result = ((value.GetState() != App.Licensing2.Licensing3.LicenseStates.NeedsTransfer) ? My.Resources.ResourceUI.ServiceConnectionDataInfo_GetLicense : My.Resources.ResourceUI.ServiceConnectionDataInfo_StartTransfer);
					}
				}
				string result2 = result;
				return result2;
			}
		}

		public bool IsShowingUpdateDialog
		{
			get
			{
				bool result = _isShowingUpdateDialog;
				return result;
			}
			set
			{
				// Many getters depend on this through NeedsLicenseWizard, so every property is
				// raised. There is no equality check, so writing the same value still notifies.
				_isShowingUpdateDialog = value;
				RaiseAllPropertiesChanged();
			}
		}

		public bool IsQuickBoot
		{
			get
			{
				bool result2 = false;
				return result2;
			}
		}

		public bool IsCloudStoreInitialSynchronization
		{
			get
			{
				bool result;
				// A missing ConnectInfo object, or one that is not connected, never counts as
				// synchronizing.
				TeldeToCloudClientLibrary.Comm.Info.ConnectInfo firstObject = Main.Store.GetFirstObject<TeldeToCloudClientLibrary.Comm.Info.ConnectInfo>(false);
				if ((object)firstObject == null)
				{
					result = false;
				}
				else
				{
					int isStoreInitialSynchronization;
					if (firstObject.IsConnected)
					{
						isStoreInitialSynchronization = (firstObject.IsStoreInitialSynchronization ? 1 : 0);
					}
					else
					{
						isStoreInitialSynchronization = 0;
					}
					result = ((byte)isStoreInitialSynchronization != 0);
				}
				return result;
			}
		}

		public bool IsCloudLicenseInitialSynchronization
		{
			get
			{
				bool result;
				TeldeToCloudClientLibrary.Comm.Info.ConnectInfo firstObject = Main.Store.GetFirstObject<TeldeToCloudClientLibrary.Comm.Info.ConnectInfo>(false);
				if ((object)firstObject == null)
				{
					result = false;
				}
				else
				{
					int isLicenseInitialSynchronization;
					if (firstObject.IsConnected)
					{
						isLicenseInitialSynchronization = (firstObject.IsLicenseInitialSynchronization ? 1 : 0);
					}
					else
					{
						isLicenseInitialSynchronization = 0;
					}
					result = ((byte)isLicenseInitialSynchronization != 0);
				}
				return result;
			}
		}

		private System.Timers.Timer BootTimer
		{
			get
			{
				System.Timers.Timer result = _bootTimer;
				return result;
			}
			// The setter locks on the instance while it detaches OnBootTimerElapsed from the old
			// timer and attaches it to the new one.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				ElapsedEventHandler handler = OnBootTimerElapsed;
				System.Timers.Timer timer = _bootTimer;
				if (timer != null)
				{
					timer.Elapsed -= handler;
				}
				_bootTimer = value;
				timer = _bootTimer;
				if (timer != null)
				{
					timer.Elapsed += handler;
				}
			}
		}

		static ServiceConnectionDataInfo()
		{
			ConnectionHelpDelay = TimeSpan.FromSeconds(60.0);
		}

		public ServiceConnectionDataInfo()
			: base(Main.Store)
		{
			_createdAt = DateAndTime.Now;
			_indeterminateAction = new DelayedAction(1500, 1000);
			// These two start the object as booting with indeterminate progress, consistent with
			// the edge logic in IsBooting.
			_wasBooting = true;
			_indeterminateUntil = DateTime.MaxValue;
			Main.ServiceStateChangedWeak += Main_ServiceStateChangedWeak;
			Main.SerializationErrorChangedWeak += Main_SerializationErrorChangedWeak;
			// The timer ticks every second while started, and each tick raises change for all
			// properties.
			BootTimer = new System.Timers.Timer(1000.0);
			BootTimer.AutoReset = true;
			_activationId = new SingleItem<CloudDriveComm.Info.ActivationId>(base.Store, false);
			// These are the store types the getters read: the update check info, the activation id
			// and the connection info.
			RegisterWatchType<CloudDriveComm.Info.UpdateCheckInfo>(new string[0]);
			RegisterWatchType<CloudDriveComm.Info.ActivationId>(new string[0]);
			RegisterWatchType<TeldeToCloudClientLibrary.Comm.Info.ConnectInfo>(new string[0]);
			// Weak subscriptions keep the long-lived Main and Comm sources from holding this
			// object alive. Mono's WindowsBase has no PropertyChangedEventManager: there the
			// overlay only misses the licence status changes of Main.Update.
			try { PropertyChangedEventManager.AddListener(Main.Update, this, string.Empty); } catch (NotImplementedException) { }
			CloudDriveComm.Comm.ConnectionTypeChangedWeak += Comm_ConnectionTypeChangedWeak;
		}

		private void RaiseAllPropertiesChanged()
		{
			// Collects every public instance property, inherited ones included, on each call.
			RaiseChanged((from p in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
			select p.Name).ToArray());
		}

		private void Main_ServiceStateChangedWeak(object sender, Main.ServiceStateChangedEventArgs e)
		{
			RaiseAllPropertiesChanged();
		}

		private void OnBootTimerElapsed(object sender, ElapsedEventArgs e)
		{
			RaiseAllPropertiesChanged();
		}

		bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			bool result;
			// Handles only property change events from Main.Update and returns false for anything
			// else.
			if (managerType.Equals(typeof(PropertyChangedEventManager)) && Operators.ReferenceEquals(sender, Main.Update))
			{
				RaiseAllPropertiesChanged();
				result = true;
			}
			else
			{
				result = false;
			}
			return result;
		}

		private void Comm_ConnectionTypeChangedWeak(object sender, CloudDriveComm.Comm.ConnectionTypeChangedEventArgs e)
		{
			// Comm.ConnectionType feeds IsRemoteConnection and the visibilities gated on it.
			RaiseChanged();
		}

		private void Main_SerializationErrorChangedWeak(object sender, Main.SerializationErrorChangedEventArgs e)
		{
			RaiseChanged();
		}
	}
}
