/*
 * Exposes the service's global option flags as bindable properties for an options view, along with
 * several visibility values, a lazily created tracing object and a pause switch for online drives.
 * Every option getter reads the current Options item under the store lock and returns false, or
 * null for the HTTP code list, when no item is loaded. Every option setter clones that item,
 * changes one field on the clone, sends the whole clone through SetOptions, calls
 * Main.UpdateStore, and then raises a change notification for the property. The constructor ties
 * store object types and connection type changes to the property names they re-raise, so derived
 * values follow the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Management;

using CoveUtil.OmniStore;
using CoveUtil.DataInfo;

using CDC = CloudDriveComm;
using CDCI = CloudDriveComm.Info;
using CloudDriveUI.My.Resources;
using CloudDriveDialogs;

using NCI = TeldeToCloudClientLibrary.Comm.Info;

namespace CloudDriveUI.DataInfo
{
	/// <summary>
	/// Item is the Options object this class reads, and it may be null; Store is the store passed
	/// to the base constructor.
	/// </summary>
	internal sealed class OptionsDataInfo : BaseItemDataInfo<CDCI.Options>
	{
		//============================================================
		public bool CheckForNewVersions
		{
			get
			{
				// The lock is held for the whole read, so the null check and the field read see
				// the same Item.
				using (Store.UsingLockContext())
				{
					// With no options loaded the box reads as unchecked instead of throwing on a
					// null Item.
					if (this.Item == null)
						return false;

					return this.Item.CheckForUpdates;
				}
			}
			// Setting goes through the service, not through Item: the current options are cloned,
			// one field is changed and the whole object is sent, so every other option is resent
			// with its current value.
			set
			{
				using (Store.UsingLockContext())
				{
					// With no Options item there is nothing to clone, so the set is dropped; the
					// return leaves the whole setter, so no change notification is raised either.
					if (this.Item == null)
						return;
					// Writing the current value sends nothing and raises nothing; for example,
					// setting true while CheckForUpdates is already true returns here.
					if (this.Item.CheckForUpdates == value)
						return;

					// Item itself is left untouched, so if SetOptions throws, the getter still
					// reports the old value.
					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.CheckForUpdates = value;
					try
					{
						// A new Comm1 instance is created for this call, and SetOptions receives
						// the full cloned options, not just the changed flag.
						CDC.Comm1.Create().SetOptions(CI);

						// Skipped when SetOptions throws, so the store is only refreshed after a
						// successful send.
						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						// Failures are shown to the user instead of propagating, so a data binding
						// that writes this property never receives the exception.
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				// Raised after the lock is released, and also after a failed send, so bound
				// controls re-read the getter; after a failure that read returns the old value
				// from Item.
				this.RaiseChanged("CheckForNewVersions");
			}
		}


		//============================================================
		public bool AllowRemoteControl
		{
			// Same locked read as CheckForNewVersions, taken from EnableRemoteControl.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.EnableRemoteControl;
				}
			}
			// Same clone, send and refresh sequence as CheckForNewVersions, applied to
			// EnableRemoteControl.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.EnableRemoteControl == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.EnableRemoteControl = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("AllowRemoteControl");
			}
		}


		//============================================================
		public Visibility AllowRemoteControlVisibility
		{
			// Depends only on the connection type, not on Item, so no lock is taken; the handler
			// added in the constructor re-raises it when the connection type changes.
			get
			{
				// Only a local connection shows the remote control option; any other connection
				// type collapses it.
				if (CDC.Comm.ConnectionType == CDC.Comm.ConnectionTypes.Local)
					return Visibility.Visible;
				else
					return Visibility.Collapsed;
			}
		}


		//============================================================
		public bool AutoRetryMount
		{
			// Reads AutoRetryMount with the same null fallback to false.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.AutoRetryMount;
				}
			}
			// Unchanged values and a missing Item return early; otherwise the clone with
			// AutoRetryMount set is sent.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.AutoRetryMount == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.AutoRetryMount = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("AutoRetryMount");
			}
		}


		//============================================================
		public bool EnableDriverTracing
		{
			// The property name differs from the option field: it reads and writes CloudFsTracing,
			// while its notification uses the name EnableDriverTracing.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.CloudFsTracing;
				}
			}
			// Same set sequence, writing CloudFsTracing on the clone.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.CloudFsTracing == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.CloudFsTracing = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("EnableDriverTracing");
			}
		}


		//============================================================
		public bool EnableServiceTracing
		{
			// Reads the ServiceTracing field of the options.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.ServiceTracing;
				}
			}
			// Same set sequence, writing ServiceTracing on the clone.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.ServiceTracing == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.ServiceTracing = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("EnableServiceTracing");
			}
		}


		//============================================================
		public bool ShowRetryErrors
		{
			// Reads ShowRetryErrors, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.ShowRetryErrors;
				}
			}
			// Same set sequence for ShowRetryErrors.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.ShowRetryErrors == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.ShowRetryErrors = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("ShowRetryErrors");
			}
		}

		//============================================================
		public bool ShowExperimentalProviders
		{
			// Reads ShowExperimentalProviders, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.ShowExperimentalProviders;
				}
			}
			// Same set sequence for ShowExperimentalProviders.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.ShowExperimentalProviders == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.ShowExperimentalProviders = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("ShowExperimentalProviders");
			}
		}

		//============================================================
		public bool StopUploadingOnError
		{
			// Reads StopUploadingOnError, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.StopUploadingOnError;
				}
			}
			// Same set sequence for StopUploadingOnError.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.StopUploadingOnError == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.StopUploadingOnError = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("StopUploadingOnError");
			}
		}

		//============================================================
		public bool StopUploadingOnSecurityError
		{
			// Reads StopUploadingOnSecurityError, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.StopUploadingOnSecurityError;
				}
			}
			// Same set sequence for StopUploadingOnSecurityError.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.StopUploadingOnSecurityError == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.StopUploadingOnSecurityError = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("StopUploadingOnSecurityError");
			}
		}

		//============================================================
		public bool StopUploadingOnSpecificHttpErrors
		{
			// Derived and read-only; it has no setter and is refreshed through the
			// StopUploadingOnHttpErrors setter.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					// True only when the list exists and holds at least one code, so null and an
					// empty list both read as false; a list holding 500 and 503 reads as true.
					return (this.Item.StopUploadingOnHttpErrors != null) && (this.Item.StopUploadingOnHttpErrors.Any());
				}
			}
		}

		public IEnumerable<int> StopUploadingOnHttpErrors
		{
			// Returns the collection held by Item, or null when no options are loaded; the
			// reference is returned after the lock is released.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return null;

					return this.Item.StopUploadingOnHttpErrors;
				}
			}
			// Unlike the bool setters there is no equality check, so every assignment, even of the
			// same codes, clones and sends the options.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					// The value is stored on the clone as given, so null and an empty sequence are
					// both sent.
					CI.StopUploadingOnHttpErrors = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("StopUploadingOnHttpErrors");
				// Raised as well because StopUploadingOnSpecificHttpErrors is computed from this
				// list, and bindings to it would otherwise keep a stale value.
				this.RaiseChanged("StopUploadingOnSpecificHttpErrors");
			}
		}

		//============================================================
		public bool StopUploadingOnVerificationError
		{
			// Reads StopUploadingOnVerificationError, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.StopUploadingOnVerificationError;
				}
			}
			// Same set sequence for StopUploadingOnVerificationError.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.StopUploadingOnVerificationError == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.StopUploadingOnVerificationError = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("StopUploadingOnVerificationError");
			}
		}

		//============================================================
		public bool NoCacheHandleCaching
		{
			// The getter does not invert the No prefix: true here means the NoCacheHandleCaching
			// field itself is true.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoCacheHandleCaching;
				}
			}
			// Same set sequence for NoCacheHandleCaching.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoCacheHandleCaching == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoCacheHandleCaching = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoCacheHandleCaching");
			}
		}

		//============================================================
		public bool NoRamCache
		{
			// Reads NoRamCache as stored, without inverting it.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoRamCache;
				}
			}
			// Same set sequence for NoRamCache.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoRamCache == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoRamCache = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoRamCache");
			}
		}

		//============================================================
		public bool NoShortCircuit
		{
			// Reads NoShortCircuit as stored, without inverting it.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoShortCircuit;
				}
			}
			// Same set sequence for NoShortCircuit.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoShortCircuit == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoShortCircuit = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoShortCircuit");
			}
		}

		//============================================================
		public bool NoWriteThreadBoosting
		{
			// Reads NoWriteThreadBoosting as stored, without inverting it.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoWriteThreadBoosting;
				}
			}
			// Same set sequence for NoWriteThreadBoosting.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoWriteThreadBoosting == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoWriteThreadBoosting = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoWriteThreadBoosting");
			}
		}

		//============================================================
		public bool NoReadKernelBuffering
		{
			// Reads NoReadKernelBuffering as stored, without inverting it.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoReadKernelBuffering;
				}
			}
			// Same set sequence for NoReadKernelBuffering.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoReadKernelBuffering == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoReadKernelBuffering = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoReadKernelBuffering");
			}
		}

		//============================================================
		public bool NoWritePreBuffering
		{
			// Reads NoWritePreBuffering as stored, without inverting it.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.NoWritePreBuffering;
				}
			}
			// Same set sequence for NoWritePreBuffering.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.NoWritePreBuffering == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.NoWritePreBuffering = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("NoWritePreBuffering");
			}
		}

		//============================================================
		public bool SimulateReadErrors
		{
			// The Simulate properties below each pass one flag straight through to the field of
			// the same name.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateReadErrors;
				}
			}
			// Same set sequence for SimulateReadErrors.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateReadErrors == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateReadErrors = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateReadErrors");
			}
		}

		//============================================================
		public bool SimulateWriteErrors
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateWriteErrors;
				}
			}
			// Same set sequence for SimulateWriteErrors.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateWriteErrors == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateWriteErrors = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateWriteErrors");
			}
		}

		//============================================================
		public bool SimulateReadTimeouts
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateReadTimeouts;
				}
			}
			// Same set sequence for SimulateReadTimeouts.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateReadTimeouts == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateReadTimeouts = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateReadTimeouts");
			}
		}

		//============================================================
		public bool SimulateReadLockups
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateReadLockups;
				}
			}
			// Same set sequence for SimulateReadLockups.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateReadLockups == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateReadLockups = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateReadLockups");
			}
		}

		//============================================================
		public bool SimulateWriteTimeouts
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateWriteTimeouts;
				}
			}
			// Same set sequence for SimulateWriteTimeouts.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateWriteTimeouts == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateWriteTimeouts = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateWriteTimeouts");
			}
		}

		//============================================================
		public bool SimulateReadFailures
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateReadFailures;
				}
			}
			// Same set sequence for SimulateReadFailures.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateReadFailures == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateReadFailures = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateReadFailures");
			}
		}

		//============================================================
		public bool SimulateWriteFailures
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateWriteFailures;
				}
			}
			// Same set sequence for SimulateWriteFailures.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateWriteFailures == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateWriteFailures = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateWriteFailures");
			}
		}

		//============================================================
		public bool SimulateSecurityErrors
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateSecurityErrors;
				}
			}
			// Same set sequence for SimulateSecurityErrors.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateSecurityErrors == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateSecurityErrors = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateSecurityErrors");
			}
		}

		//============================================================
		public bool SimulateErrorsInMount
		{
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.SimulateErrorsInMount;
				}
			}
			// Same set sequence for SimulateErrorsInMount.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.SimulateErrorsInMount == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.SimulateErrorsInMount = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("SimulateErrorsInMount");
			}
		}

		//============================================================
		public bool AllowMissingChunks
		{
			// Reads AllowMissingChunks, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.AllowMissingChunks;
				}
			}
			// Same set sequence for AllowMissingChunks.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.AllowMissingChunks == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.AllowMissingChunks = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("AllowMissingChunks");
			}
		}

		//============================================================
		public bool AllowDuplicateChunks
		{
			// Reads AllowDuplicateChunks, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.AllowDuplicateChunks;
				}
			}
			// Same set sequence for AllowDuplicateChunks.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.AllowDuplicateChunks == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.AllowDuplicateChunks = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("AllowDuplicateChunks");
			}
		}

		//============================================================
		public bool IgnoreChecksum
		{
			// The property name differs from the field: it maps to IoManagerIgnoreChecksum, while
			// notifications use the name IgnoreChecksum.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.IoManagerIgnoreChecksum;
				}
			}
			// Same set sequence, comparing and writing IoManagerIgnoreChecksum.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.IoManagerIgnoreChecksum == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.IoManagerIgnoreChecksum = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("IgnoreChecksum");
			}
		}

		//============================================================
		public bool AllowNoProviderMount
		{
			// Reads AllowNoProviderMount, false when no options are loaded.
			get
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return false;

					return this.Item.AllowNoProviderMount;
				}
			}
			// Same set sequence for AllowNoProviderMount.
			set
			{
				using (Store.UsingLockContext())
				{
					if (this.Item == null)
						return;
					if (this.Item.AllowNoProviderMount == value)
						return;

					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.AllowNoProviderMount = value;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();
					}
					catch (Exception ex)
					{
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}

				this.RaiseChanged("AllowNoProviderMount");
			}
		}

		//============================================================
		public Visibility ManageLicenseVisibility
		{
			get
			{
				// Locks and queries Main.Store directly rather than going through the Store
				// property.
				using (Main.Store.UsingLockContext())
				{
					// May be null when the store holds no UpdateCheckInfo; the check below treats
					// that as CloudUpdates being false.
					CDCI.UpdateCheckInfo UCI = Main.Store.GetFirstObject<CDCI.UpdateCheckInfo>();

					// Visible only on a local connection without cloud updates: local with no
					// UpdateCheckInfo shows it, local with CloudUpdates true hides it, and any
					// non-local connection hides it.
					if (CDC.Comm.ConnectionType == CDC.Comm.ConnectionTypes.Local)
						if (!(UCI?.CloudUpdates ?? false))
							return Visibility.Visible;

					return Visibility.Collapsed;
				}
			}
		}

		//============================================================
		public Visibility UpdatesVisibility
		{
			get
			{
				using (Main.Store.UsingLockContext())
				{
					// A missing ConnectInfo makes CI null, which counts as not connected.
					NCI.ConnectInfo CI = Main.Store.GetFirstObject<NCI.ConnectInfo>();

					// Exactly one of UpdatesVisibility and CloudUpdatesVisibility is visible at a
					// time; while not connected, or with no ConnectInfo, this one shows.
					if (CI?.IsConnected ?? false)
						return Visibility.Collapsed;
					else
						return Visibility.Visible;
				}
			}
		}

		//============================================================
		public Visibility CloudUpdatesVisibility
		{
			get
			{
				using (Main.Store.UsingLockContext())
				{
					NCI.ConnectInfo CI = Main.Store.GetFirstObject<NCI.ConnectInfo>();

					// Mirror of UpdatesVisibility: visible only while the ConnectInfo reports
					// IsConnected.
					if (CI?.IsConnected ?? false)
						return Visibility.Visible;
					else
						return Visibility.Collapsed;
				}
			}
		}

		//============================================================
		private TracingAreas _Tracing = null;
		public TracingAreas Tracing
		{
			get
			{
				// Created on the first read and reused after that, so every caller gets the same
				// TracingAreas instance.
				if (this._Tracing == null)
					this._Tracing = new TracingAreas();

				return this._Tracing;
			}
		}

		//============================================================
		public bool AllUploadsPaused
		{
			// Reads the write-disabled flag of every online drive that has a CloudDriveOptions
			// object; offline drives are not considered.
			get
			{
				using (Store.UsingLockContext())
				{
					return
						(
						from I in Store.GetObjects<CDCI.CloudDriveInfo>()
						where I.IsOnline
						select new
						{
							// Each online drive is paired with the first CloudDriveOptions the
							// store finds for it; drives without one drop out at the where clause
							// below.
							CI = I,
							CDO = Store.GetFirstObject<CDCI.CloudDriveOptions>(I)
						}
						into A
						where A.CDO != null
						select A.CDO
						).All
						(
						A => A.IoManagerWriteDisabled
						);
				}
			}
			// Writes IoManagerWriteDisabled directly on the store's CloudDriveOptions objects; no
			// SetOptions call is made and no notification is raised here, though the constructor's
			// CloudDriveOptions watch lists AllUploadsPaused.
			set
			{
				using (Store.UsingLockContext())
				{
					// Materialized with ToArray so the query finishes before any option object is
					// changed.
					var Items =
						(
						from I in Store.GetObjects<CDCI.CloudDriveInfo>()
						where I.IsOnline
						select new
						{
							CI = I,
							CDO = Store.GetFirstObject<CDCI.CloudDriveOptions>(I)
						}
						into A
						where A.CDO != null
						select A.CDO
						).ToArray();

					foreach (var I in Items)
						I.IoManagerWriteDisabled = value;
				}
			}
		}

		//============================================================
		public OptionsDataInfo()
			: base(Main.Store)
		{
			//Register for updates
			this.RegisterWatchType<CDCI.Options>();
			// CloudDriveOptions changes re-raise AllUploadsPaused, which reads those objects.
			this.RegisterWatchType<CDCI.CloudDriveOptions>
				(
				new string[]
				{
					"AllUploadsPaused"
				}
				);
			// UpdateCheckInfo changes re-raise ManageLicenseVisibility, which reads CloudUpdates.
			this.RegisterWatchType<CDCI.UpdateCheckInfo>
				(
				new string[]
				{
					"ManageLicenseVisibility"
				}
				);
			// ConnectInfo changes re-raise both update visibility properties, since both read
			// IsConnected.
			this.RegisterWatchType<NCI.ConnectInfo>
				(
				new string[]
				{
					"UpdatesVisibility",
					"CloudUpdatesVisibility"
				}
				);

			//refresh props that are affected by the connection type
			CDC.Comm.ConnectionTypeChangedWeak += (a, b) =>
				{
					// These two depend on the connection type, which no store watch covers, so
					// they are refreshed from the event.
					this.RaiseChanged("ManageLicenseVisibility");
					this.RaiseChanged("AllowRemoteControlVisibility");
				};
		}

		//============================================================
		public void ForceUpdateCheck()
		{
			// Sends the current options with only ForceUpdateCheckCount raised by one, for example
			// from 3 to 4, so the request differs from the stored options even when no flag
			// changes.
			using (Store.UsingLockContext())
			{
				// With no Options item nothing is sent and no message is shown.
				if (this.Item != null)
				{
					CDCI.Options CI = (CDCI.Options)this.Item.Clone();
					CI.ForceUpdateCheckCount++;
					try
					{
						CDC.Comm1.Create().SetOptions(CI);

						Main.UpdateStore();

						// Shown only after both SetOptions and the store refresh complete without
						// throwing; this method raises no property notification.
						MessageDialogs.ShowInfo(ResourceUI.Options_ForcedUpdateCheck);
					}
					catch (Exception ex)
					{
						// A failed send or refresh shows the same error text as the option
						// setters.
						MessageDialogs.ShowError(ResourceUI.OptionsDataInfo_UnableToSetOptions, ex);
					}
				}
			}
		}
	}
}
