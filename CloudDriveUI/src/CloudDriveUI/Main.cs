/*
 * Mirrors the background service's object store into a local store and tracks the service's state
 * for the UI. The static constructor creates the store and shares it with the communication layer.
 * It then starts a one-shot one-second timer and hands write callbacks to the client library. Each
 * tick runs UpdateStore, which checks the service version, reads its state, applies store changes
 * and then re-arms the timer. Property edits on stored items go back to the service through
 * StoreValue_ItemChangedWeak. ServiceState, NeedsReboot and SerializationError raise weak events
 * only when their value changes, and a state change also switches the UI culture.
 */
using System;
using CoveUtil;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CoveUtil.OmniStore.Accessors;
using System.IO;
using CoveUtil.OmniStore;
using CloudDriveComm.Info;
using CloudDriveComm;
using System.Timers;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.Security.Authentication;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using System.Diagnostics;
using CloudDriveUI.DataInfo;
using CloudDriveUI.My.Resources;
using TeldeToCloudClientLibrary.Comm;
using TeldeToCloudClientLibrary.Setup;
using CloudDriveUI.UI;
using CoveNative;
using CoveNative.Extensions;
using CloudDriveComm.Info.SettingsUI;

namespace CloudDriveUI
{
	/// <summary>
	/// Every member is static, so touching any of them, as Start does, runs the static constructor
	/// that builds the store and begins polling.
	/// </summary>
	internal sealed class Main
	{
		#region Store

		[AccessedThroughProperty("StoreUpdateTimer")]
		static Timer _StoreUpdateTimer;
		/// <summary>
		/// Assigning a new timer moves the Elapsed handler off the old instance and onto the new
		/// one, so a replaced timer stops driving updates; Synchronized serializes concurrent
		/// assignments.
		/// </summary>
		private static Timer StoreUpdateTimer
		{
			get { return _StoreUpdateTimer; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				System.Timers.ElapsedEventHandler handler = StoreUpdateTimer_Elapsed;
				Timer old = _StoreUpdateTimer;
				if (old != null)
					old.Elapsed -= handler;
				_StoreUpdateTimer = value;
				if (_StoreUpdateTimer != null)
					_StoreUpdateTimer.Elapsed += handler;
			}
		}

		[AccessedThroughProperty("StoreValue")]
		private static CoveUtil.OmniStore.Store _StoreValue;
		/// <summary>
		/// Same handler swap as the timer: a replaced store no longer pushes item edits to the
		/// service.
		/// </summary>
		private static CoveUtil.OmniStore.Store StoreValue
		{
			get { return _StoreValue; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			set
			{
				System.EventHandler<Store.ItemChangedWeakEventArgs> handler = StoreValue_ItemChangedWeak;
				Store old = _StoreValue;
				if (old != null)
					old.ItemChangedWeak -= handler;
				_StoreValue = value;
				if (_StoreValue != null)
					_StoreValue.ItemChangedWeak += handler;
			}
		}

		public static CoveUtil.OmniStore.Store Store
		{
			get { return StoreValue; }
		}

		#endregion

		#region Static Properties

		public static bool IsInDesignMode
		{
			// Checked on a fresh DependencyObject, so the answer does not depend on any particular
			// element.
			get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
		}

		public static bool IsWss
		{
			// True whenever no main window instance exists; this selects the browser path in
			// OpenWebsite and is passed to the client library at startup.
			get	{ return CloudDriveUI.UI.MainWindow.Instance == null; }
		}

		private static CloudDriveComm.Comm.ServiceStates ServiceStateValue;
		public sealed class ServiceStateChangedEventArgs : EventArgs
		{
			public CloudDriveComm.Comm.ServiceStates NewServiceState;
		}
		public static CloudDriveComm.Comm.ServiceStates ServiceState
		{
			get { return ServiceStateValue; }
			private set
			{
				CloudDriveComm.Comm.ServiceStates oldServiceState = ServiceStateValue;

				if(value == CloudDriveComm.Comm.ServiceStates.Ready && ServiceStateValue != CloudDriveComm.Comm.ServiceStates.Ready)
				{
					ServiceStateValue = value;
				}
				else if(value != CloudDriveComm.Comm.ServiceStates.Ready && ServiceStateValue == CloudDriveComm.Comm.ServiceStates.Ready)
				{
					ServiceStateValue = value;
				}
				else
				{
					ServiceStateValue = value;
				}

                // Listeners are notified only on an actual change. Because UpdateStore also runs
                // from the timer, handlers can be called on a thread-pool thread rather than the
                // UI thread.
                if (oldServiceState != value)
                {
                    ServiceStateChangedEventArgs EA = new ServiceStateChangedEventArgs();
                    EA.NewServiceState = value;

                    raise_ServiceStateChangedWeak(null, EA);
                }
                


			}
		}

		public sealed class NeedsRebootChangedEventArgs : EventArgs
		{
			public bool IsRebootNeeded;
		}

		static readonly CoveUtil.WeakEvents.FastSmartWeakEvent<System.EventHandler<ServiceStateChangedEventArgs> > ServiceStateChangedWeakEvent = new CoveUtil.WeakEvents.FastSmartWeakEvent<EventHandler<ServiceStateChangedEventArgs> >();
		static readonly CoveUtil.WeakEvents.FastSmartWeakEvent<System.EventHandler<NeedsRebootChangedEventArgs>> NeedsRebootChangedWeakEvent = new CoveUtil.WeakEvents.FastSmartWeakEvent<EventHandler<NeedsRebootChangedEventArgs> >();
		static readonly CoveUtil.WeakEvents.FastSmartWeakEvent<System.EventHandler<SerializationErrorChangedEventArgs> > SerializationErrorChangedWeakEvent = new CoveUtil.WeakEvents.FastSmartWeakEvent<EventHandler<SerializationErrorChangedEventArgs> >();

		public static DispatcherQueue DispatcherQueue;
		public static event System.EventHandler<ServiceStateChangedEventArgs> ServiceStateChangedWeak
		{
			add { Main.ServiceStateChangedWeakEvent.Add(value); }
			remove { Main.ServiceStateChangedWeakEvent.Remove(value); }
		}
		private static void raise_ServiceStateChangedWeak(object sender, ServiceStateChangedEventArgs e)
		{
			Main.ServiceStateChangedWeakEvent.Raise(sender, e);
		}

		private static DateTime BootStartedAtValue;
		public static DateTime BootStartedAt
		{
			get { return BootStartedAtValue; }
		}


		/// <summary>
		/// Null means the service version has not been compared yet. UpdateStore compares only
		/// while this is null, and resets it to null when the service's store instance changes so
		/// the comparison repeats.
		/// </summary>
		private static bool? NeedsRebootValue;
		public static bool NeedsReboot
		{
			get { return NeedsRebootValue == true; }
			private set
			{
				// The first assignment always raises the event, even when the value is false,
				// because there is no earlier value to compare against.
				if(!NeedsRebootValue.HasValue || NeedsRebootValue.Value != value)
				{
					NeedsRebootValue = value;

					NeedsRebootChangedEventArgs EA = new NeedsRebootChangedEventArgs();
					EA.IsRebootNeeded = value;

					raise_NeedsRebootChangedWeak(null, EA);
				}

			}
		}
		public static event System.EventHandler<NeedsRebootChangedEventArgs> NeedsRebootChangedWeak
		{
			add { Main.NeedsRebootChangedWeakEvent.Add(value); }
			remove { Main.NeedsRebootChangedWeakEvent.Remove(value); }
		}
		private static void raise_NeedsRebootChangedWeak(object sender, NeedsRebootChangedEventArgs e)
		{
			Main.NeedsRebootChangedWeakEvent.Raise(sender, e);
		}

		private static string SerializationErrorValue;
		public sealed class SerializationErrorChangedEventArgs : EventArgs
		{

		}
		public static string SerializationError
		{
			get { return SerializationErrorValue; }
			private set
			{
				// Compared by value, so a repeated identical message raises nothing, and setting
				// null after a success clears the error with one event.
				if (SerializationErrorValue != value)
				{
					SerializationErrorValue = value;
					raise_SerializationErrorChangedWeak(null, new SerializationErrorChangedEventArgs());
				}
			}
		}
		public static event System.EventHandler<Main.SerializationErrorChangedEventArgs> SerializationErrorChangedWeak
		{
			add { Main.SerializationErrorChangedWeakEvent.Add(value); }
			remove { Main.SerializationErrorChangedWeakEvent.Remove(value); }
		}
		private static void raise_SerializationErrorChangedWeak(object sender, SerializationErrorChangedEventArgs e)
		{
			Main.SerializationErrorChangedWeakEvent.Raise(sender, e);
		}

		private static string InstallLocationValue;
		public static string InstallLocation
		{
			get
			{
				if (InstallLocationValue == null)
					InstallLocationValue = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\StableBit\CloudDrive", "InstallLocation", null) as string;
				return InstallLocationValue ?? "";
			}
		}

		private static Guid RunInstanceIdValue;
		public static Guid RunInstanceId
		{
			get { return RunInstanceIdValue; }
		}

		#endregion

		/// <summary>
		/// Starts empty, so the first Ready poll that returns a non-empty instance id takes the
		/// reset branch in UpdateStore.
		/// </summary>
		static Guid _LastStoreInstanceId = Guid.Empty;

		static Main()
		{
			try
			{
				// Failures while attaching error reporting are swallowed so the rest of startup
				// still runs.
				ErrorReporting.Attach("StableBit CloudDrive UI", Settings.ErrorReportDirectory);
				CoveUtil.ErrorReporting.ShowErrorReportUi = true;
				CoveUtil.ErrorReporting.UploadErrorReports = false;
			}
			catch (Exception ex)
			{ }

			Placeholders.PlaceholderActions.Touch();


			// Set before the first Comm1.Create call below, so every connection made during
			// startup is local.
			CloudDriveComm.Comm.SwitchToLocalConnectionType();
			

			RunInstanceIdValue = Guid.NewGuid();

			DispatcherQueue = new DispatcherQueue();
			Main.ServiceStateChangedWeak += Main_ServiceStateChangedWeak;

			// The store must exist and be shared with the communication layer before the timer
			// starts and before UpdateCheckDataInfo is built around it.
			Main.StoreValue = CreateStore();
			CloudDriveComm.Main.Store = Main.Store;

			// AutoReset is false, so the timer fires once per Start. The Elapsed handler restarts
			// it when it finishes, which means polls never overlap and each one begins a second
			// after the previous one ended.
			Main.StoreUpdateTimer = new Timer(1000);
			Main.StoreUpdateTimer.AutoReset = false;
			Main.StoreUpdateTimer.Start();

			UpdateValue = new CloudDriveUI.DataInfo.UpdateCheckDataInfo(Main.Store);
			ServiceConnectionValue = new ServiceConnectionDataInfo();
			ComputersValue = new ComputersDataInfo();

			// A synchronous first poll, so the service state and store contents are known before
			// any window reads them.
			UpdateStore(false);

			// Tooltips across the UI stay visible for 60 seconds. Where WPF is absent (Mono), loading
			// it fails and only the tooltip duration is lost.
			try { OverrideToolTipDuration(); } catch (FileNotFoundException) { }

			TeldeToCloudClientLibrary.Main.Setup.UI_InitializeWindow += (S, EA) =>
				{
					Binding.WindowTracker.Register(EA.InitializingWindow);
				};



			var store = Main.Store;
			bool wss;
			// Reading IsWss touches the main window type; if WPF cannot be loaded, the code
			// behaves as if no main window exists.
			try { wss = Main.IsWss; } catch (FileNotFoundException) { wss = true; } // no WPF, no main window
			// Each write callback refreshes the store right after the service call, so library
			// edits show up without waiting for the next timer tick.
			var commActions = new CommActions()
			{
				UpdateStorableObject = (objectId, info) =>
					{
						CloudDriveComm.Comm1.Create().UpdateObject(objectId, info);
						Main.UpdateStore(false);
					},
				DeleteStorableObject = (objectId) =>
					{
						CloudDriveComm.Comm1.Create().DeleteObject(objectId);
						Main.UpdateStore(false);
					},
				IsRemote = () => CloudDriveComm.Comm.ConnectionType == CloudDriveComm.Comm.ConnectionTypes.Remote,
				UpdateStore = (force) => 
					{
						Main.UpdateStore(force);
					}
			};
			TeldeToCloudClientLibrary.Main.InitializeUI(store, wss, commActions);
		}

		private static void OverrideToolTipDuration()
		{
			// 60 * 1000 ms is 60 seconds, applied as the default for every DependencyObject type.
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(60*1000));
		}

		/// <summary>
		/// This function purpose is to make sure this assembly is loaded and static class Main is initialized.
		/// </summary>
		public static void Start()
		{
			// Do nothing.
		}

		private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			if (args.Name == null)
				return null;

			var tokens = args.Name.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length < 1)
				return null;

			var assemblyName = tokens[0];
			var directoryName = InstallLocation.EnsureSingleBackslashAtEnd();

			return Main.FindAssemblyInFolder(assemblyName, directoryName);
		}

		/// <summary>
		/// Searches depth-first. DLL files in the current folder are matched first by
		/// case-insensitive name, so "Foo" matches "foo.DLL"; only then does it recurse into each
		/// subfolder. The first match is loaded, and null is returned when the whole tree has none.
		/// </summary>
		private static System.Reflection.Assembly FindAssemblyInFolder(string assemblyName, string directoryName)
		{
			directoryName = directoryName.EnsureSingleBackslashAtEnd();
			var searchPath = directoryName + "*";
			foreach (var file in NativeExtensions.EnumerateFiles(searchPath, true, NativeExtensions.EnumerateFileTypes.Files))
			{
				if (Path.GetExtension(file.cFileName).ToLowerInvariant() != ".dll")
					continue;

				var fileName = Path.GetFileNameWithoutExtension(file.cFileName).ToUpperInvariant();
				if (String.Compare(fileName, assemblyName.ToUpperInvariant()) != 0)
					continue;

				return System.Reflection.Assembly.LoadFrom(directoryName + file.cFileName);
			}

			foreach (var directory in NativeExtensions.EnumerateFiles(searchPath, true, NativeExtensions.EnumerateFileTypes.Directories))
			{
				var assembly = FindAssemblyInFolder(assemblyName, directoryName + directory.cFileName);
				if (assembly != null)
					return assembly;
			}

			return null;
		}

		/// <summary>
		/// Stopped and NotAuthenticated restore the client's default culture. The running states
		/// ask the service for a user override, where an empty string means none. Errors are only
		/// traced, and other states leave the culture as it is.
		/// </summary>
		private static void Main_ServiceStateChangedWeak(object sender, ServiceStateChangedEventArgs e)
		{
			CloudDriveComm.Comm.ServiceStates state = e.NewServiceState;
			if(
				state == CloudDriveComm.Comm.ServiceStates.Stopped ||
				state == CloudDriveComm.Comm.ServiceStates.NotAuthenticated
			)
			{
				// When the service is stopped, explicitly reset the culture to the client default.
				// The UI can then use it.

				Culture.ResetDefaultCulture();
			}
			else if(
				state == CloudDriveComm.Comm.ServiceStates.WaitingForFirstConnection ||
				state == CloudDriveComm.Comm.ServiceStates.Ready ||
				state == CloudDriveComm.Comm.ServiceStates.Reauthenticating ||
				state == CloudDriveComm.Comm.ServiceStates.NeedsReboot
			)
			{
				// When the service is running, see if the user selected a specific culture.

				try
				{
					string info = CloudDriveComm.Comm1.Create().GetCultureOverride();
					if(info != "")
						Culture.SetDefaultCulture(info, false, true);
				}
				catch (Exception ex)
				{
					Trace.TraceWarning("Error setting culture override. " + ex.Message);
				}
			}
		}

		private static CoveUtil.OmniStore.Store CreateStore()
		{
			var store = Store.Create(false, false, null, true, null, false, true);
			store.TraceChanges = false;
			return store;
		}


		/// <summary>
		/// Under the store lock, polls the service in order: create a connection, compare versions
		/// once, read the state and, when Ready, apply changes since the local version. A
		/// credential failure maps to NotAuthenticated and any other failure to Stopped; each
		/// failure path clears the local store. ForceWait is passed through to GetStoreChanges.
		/// </summary>
		public static void UpdateStore(bool ForceWait = false)
		{
			DateTime bootStartedAt = default(DateTime);
			CloudDriveComm.Comm1 Comm;

			try
			{
				Comm = CloudDriveComm.Comm1.Create();

			}
			catch (InvalidCredentialException invalidCredentialException)
			{
				ServiceState = CloudDriveComm.Comm.ServiceStates.NotAuthenticated;

				Main.Store.ResetChanges();
				return;
			}
			catch (Exception ex)
			{
				ServiceState = CloudDriveComm.Comm.ServiceStates.Stopped;

				Main.Store.ResetChanges();
				return;
			}


			Store store = Main.Store;

			using (var storeLock = store.UsingLockContext())
			{
				try
				{
					if (NeedsRebootValue.HasValue == false)
					{
						string serviceVersion = Comm.GetVersion();
						string uiVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
						if (String.Compare(uiVersion, serviceVersion) != 0)
							NeedsReboot = true;
						else
							NeedsReboot = false;
					}

					if (NeedsReboot)
					{
						ServiceState = CloudDriveComm.Comm.ServiceStates.NeedsReboot;
						Main.Store.ResetChanges();
						return;
					}

					ServiceState = Comm.GetServiceState(ref bootStartedAt);
					BootStartedAtValue = bootStartedAt;

					if (ServiceState == CloudDriveComm.Comm.ServiceStates.Ready)
					{
						// A different instance id means the service's store was replaced. Local
						// changes are dropped and the version check is set to run again on the
						// next poll.
						if (_LastStoreInstanceId != Comm.GetStoreInstanceId())
						{
							Main.Store.ResetChanges();
							NeedsRebootValue = null;
							_LastStoreInstanceId = Comm.GetStoreInstanceId();
						}

						Store.StoreChanges changes;

						try
						{
							// Requests only changes newer than the local version. A success clears
							// any earlier error; a failure keeps the message for the UI and
							// rethrows, so the outer catch marks the service Stopped and clears
							// the store.
							changes = Comm.GetStoreChanges(Store.CurrentVersion, ForceWait);
							Main.SerializationError = null;
						}
						catch (Exception ex)
						{
							Main.SerializationError = ex.Message;
							throw;
						}

						Main.Store.ApplyChanges(changes);
					}
					else if (ServiceState == CloudDriveComm.Comm.ServiceStates.NeedsReboot)
					{
						NeedsReboot = true;
					}
					else
					{
						// In states other than Ready and NeedsReboot, the local store is emptied
						// so the UI shows no stale objects.
						Main.Store.ResetChanges();
					}

				}
				catch (Exception ex)
				{
					Trace.TraceWarning("Error retrieving store changes. " + ex.Message);
					ServiceState = CloudDriveComm.Comm.ServiceStates.Stopped;

					Main.Store.ResetChanges();
				}
			}
		}

		private static void StoreUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
		{

			try
			{
				Main.UpdateStore(false);
			}
			finally
			{
				// Restarted in finally so that an exception in UpdateStore does not end the
				// polling loop.
				Main.StoreUpdateTimer.Start();
			}

		}
		/// <summary>
		/// Only property changes are forwarded. The item must still belong to the store, and the
		/// lookup and service write both run under the store lock; failures are traced and the
		/// local edit is kept.
		/// </summary>
		private static void StoreValue_ItemChangedWeak(object sender, Store.ItemChangedWeakEventArgs e)
		{
			if (e.FromPropertyChange)
			{
				try
				{
					Store store = Main.Store;

					using (var storeLock = store.UsingLockContext())
					{
						if (Store.IsInStore(e.NewItem))
						{
							Guid objectId = Store.GetObjectId(e.NewItem);

							CloudDriveComm.Comm1 comm = CloudDriveComm.Comm1.Create();
							comm.UpdateObject(objectId, e.NewItem);
						}
					}


				}
				catch (Exception ex)
				{
					Trace.TraceWarning("Error updating object in store. " + ex.Message);
				}
			}
		}

		public static ImageSource GetImageSource(string TheImageFileName)
		{
			// Builds a pack URI into this assembly's Resources folder, so the name must match an
			// embedded resource path.
			ImageSource Image = (ImageSource)(new ImageSourceConverter().ConvertFromString("pack://application:,,,/CloudDrive.UI;component/Resources/" + TheImageFileName));

			return Image;
		}

		public static void OpenWebsite(Uri TheUrl)
		{
			OpenWebsite(TheUrl.ToString());
		}

		private static System.Reflection.Assembly TryLoadAssembly(string TheName)
		{
			try
			{
				return System.Reflection.Assembly.Load(TheName);
			}
			catch (IOException)
			{
				return null;
			}
		}

		private static void OpenWebsiteWss(string TheUrl)
		{
			// Tries three versions from newest to oldest. Only IOException is caught by
			// TryLoadAssembly, and if none of them loads, nothing happens here. Reflection errors
			// propagate to OpenWebsite, which then falls back to the shell.
			var Assembly = TryLoadAssembly("Common, Version=6.3.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
			if(Assembly == null)
				Assembly = TryLoadAssembly("Common, Version=6.2.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
			if (Assembly == null)
				Assembly = TryLoadAssembly("Common, Version=6.1.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
			if (Assembly != null)
			{
				var T = Assembly.GetType("Microsoft.WindowsServerSolutions.Common.VirtualChannelActions");
				T.GetMethod("OpenURLOnClientAndFallbackToServer", new[] { typeof(string) }).Invoke(null, new object[] { TheUrl });
			}
		}

		private static void OpenWebsiteNonWss(string TheUrl)
		{
			// Shell execute opens the URL with its registered handler. If that fails, a second
			// launch passes the URL as an argument to a fixed executable, and only a failure of
			// that second launch reaches the user as an error dialog. The busy cursor is cleared
			// in finally on every path.
			var psi = new ProcessStartInfo(TheUrl);
			psi.UseShellExecute = true;
			try
			{
				Mouse.OverrideCursor = Cursors.AppStarting;
				Process.Start(psi);
			}
			catch(Exception ex)
			{
				try
				{
					psi = new ProcessStartInfo("iexplore.exe", TheUrl);
					Process.Start(psi);
				}
				catch (Exception ex2)
				{
					CloudDriveDialogs.MessageDialogs.ShowError(ResourceUI.General_ErrorStartingWebBrowser, ex2);
				}
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// With no main window, the remote-client route is tried first, and any exception falls
		/// back to the local shell.
		/// </summary>
		public static void OpenWebsite(string TheUrl)
		{
			if (Main.IsWss)
			{
				// This is a Windows Server Solutions managed application.
				try
				{
					OpenWebsiteWss(TheUrl);
				}
				catch(Exception ex)
				{
					OpenWebsiteNonWss(TheUrl);
				}
			}
			else
			{
				OpenWebsiteNonWss(TheUrl);
			}
		}

		static private UpdateCheckDataInfo UpdateValue;
		static internal UpdateCheckDataInfo Update
		{
			get { return UpdateValue; }
		}

		static private ComputersDataInfo ComputersValue;
		public static ComputersDataInfo Computers
		{
			get { return ComputersValue; }
		}

		/// <summary>
		/// Only NotAuthenticated moves to Stopped, which raises the state event and resets the
		/// culture again; later polls then report the real state. Every other state is left
		/// unchanged.
		/// </summary>
		public static void Reauthenticating()
		{

			// Another process is doing authentication to try and fix the issue but we are definitely going to need to be updating compared to the service
			// in order to see any changes it may make or information returned back.

			if(ServiceState == CloudDriveComm.Comm.ServiceStates.NotAuthenticated)
				ServiceState = CloudDriveComm.Comm.ServiceStates.Stopped;
		}

		static private ServiceConnectionDataInfo ServiceConnectionValue;
		public static ServiceConnectionDataInfo ServiceConnection
		{
			get { return ServiceConnectionValue; }
		}
	}
}
