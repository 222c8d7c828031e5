/*
 * Gives the app one static entry point to its WPF application object, its windows and the Visual
 * Basic Computer, User and Log services. Each service and the MyWindows object come from a
 * provider object that the static constructor creates once. Application is cast from the running
 * WPF application on every read. A MyWindows property builds its window on first read and returns
 * that same window afterwards. Setting the property to null drops the stored reference, so the
 * next read builds a new window.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace CloudDriveUI.My
{
	[HideModuleName]
	[StandardModule]
	internal static class MyServices2
	{
		/// <summary>
		/// The attribute's strings name the create and dispose methods below, so those methods must
		/// keep these exact names.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[MyGroupCollection("System.Windows.Window", "Create__Instance__", "Dispose__Instance__", "My.MyWpfExtenstionModule.Windows")]
		internal sealed class MyWindows
		{
			/// <summary>
			/// Holds the window types whose constructors are running on the current thread. It is
			/// null on each thread until that thread first creates a window.
			/// </summary>
			[ThreadStatic]
			private static Hashtable windowsBeingCreated;

			/// <summary>
			/// Backing field for EnterKey; null means no window has been created yet or it was
			/// released.
			/// </summary>
			[EditorBrowsable(EditorBrowsableState.Never)]
			public CloudDriveUI.UI.EnterKeyWindow EnterKeyWindow;

			[EditorBrowsable(EditorBrowsableState.Never)]
			public CloudDriveUI.UI.EnterPassphraseWindow EnterPassphraseWindow;

			[EditorBrowsable(EditorBrowsableState.Never)]
			public CloudDriveUI.UI.EnumerateFolders EnumerateFoldersWindow;

			[EditorBrowsable(EditorBrowsableState.Never)]
			public CloudDriveUI.UI.FirstDriveCreatedWindow FirstDriveCreatedWindow;

			[EditorBrowsable(EditorBrowsableState.Never)]
			public CloudDriveUI.UI.MainWindow MainWindow;

			/// <summary>
			/// All five window properties follow this same pattern: read to create or reuse, set to
			/// null to release.
			/// </summary>
			public CloudDriveUI.UI.EnterKeyWindow EnterKey
			{
				get
				{
					EnterKeyWindow = Create__Instance__(EnterKeyWindow);
					return EnterKeyWindow;
				}
				set
				{
					// Assigning the value already stored, including null when nothing is stored,
					// does nothing.
					if (value != EnterKeyWindow)
					{
						if (value != null)
						{
							// Any other non-null window is rejected, so callers cannot swap in
							// their own instance.
							throw new ArgumentException("Property can only be set to Nothing");
						}
						// This only clears the field; the next read of EnterKey constructs a fresh
						// window.
						Dispose__Instance__(ref EnterKeyWindow);
					}
				}
			}

			public CloudDriveUI.UI.EnterPassphraseWindow EnterPassphrase
			{
				get
				{
					EnterPassphraseWindow = Create__Instance__(EnterPassphraseWindow);
					return EnterPassphraseWindow;
				}
				set
				{
					if (value != EnterPassphraseWindow)
					{
						if (value != null)
						{
							throw new ArgumentException("Property can only be set to Nothing");
						}
						Dispose__Instance__(ref EnterPassphraseWindow);
					}
				}
			}

			public CloudDriveUI.UI.EnumerateFolders EnumerateFolders
			{
				get
				{
					EnumerateFoldersWindow = Create__Instance__(EnumerateFoldersWindow);
					return EnumerateFoldersWindow;
				}
				set
				{
					if (value != EnumerateFoldersWindow)
					{
						if (value != null)
						{
							throw new ArgumentException("Property can only be set to Nothing");
						}
						Dispose__Instance__(ref EnumerateFoldersWindow);
					}
				}
			}

			public CloudDriveUI.UI.FirstDriveCreatedWindow FirstDriveCreated
			{
				get
				{
					FirstDriveCreatedWindow = Create__Instance__(FirstDriveCreatedWindow);
					return FirstDriveCreatedWindow;
				}
				set
				{
					if (value != FirstDriveCreatedWindow)
					{
						if (value != null)
						{
							throw new ArgumentException("Property can only be set to Nothing");
						}
						Dispose__Instance__(ref FirstDriveCreatedWindow);
					}
				}
			}

			public CloudDriveUI.UI.MainWindow Main
			{
				get
				{
					MainWindow = Create__Instance__(MainWindow);
					return MainWindow;
				}
				set
				{
					if (value != MainWindow)
					{
						if (value != null)
						{
							throw new ArgumentException("Property can only be set to Nothing");
						}
						Dispose__Instance__(ref MainWindow);
					}
				}
			}

			[DebuggerHidden]
			private static T Create__Instance__<T>(T instance) where T : Window, new()
			{
				// A stored window is returned as is. Only a null field leads to construction.
				if (object.ReferenceEquals(instance, null))
				{
					// If the window's constructor reads its own property, T is still marked here,
					// and this throws instead of recursing without end.
					if (windowsBeingCreated != null && windowsBeingCreated.ContainsKey(typeof(T)))
					{
						throw new InvalidOperationException("The window cannot be accessed via My.Windows from the Window constructor.");
					}
					if (windowsBeingCreated == null)
					{
						windowsBeingCreated = new Hashtable();
					}
					// Marking before construction is what lets the check above catch the re-entry;
					// Add cannot meet a duplicate key because that check has just passed.
					windowsBeingCreated.Add(typeof(T), null);
					try
					{
						return Activator.CreateInstance<T>();
					}
					finally
					{
						// Removing in finally also unmarks the type when the constructor throws,
						// so a later read can try again.
						windowsBeingCreated.Remove(typeof(T));
					}
				}
				return instance;
			}

			[DebuggerHidden]
			private void Dispose__Instance__<T>(ref T instance) where T : Window
			{
				// Sets the caller's field to null through ref. The window object itself is not
				// closed here.
				instance = null;
			}

			[DebuggerHidden]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public MyWindows()
			{
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override bool Equals(object o)
			{
				// GetObjectValue copies a boxed value type before the base reference comparison.
				return base.Equals(RuntimeHelpers.GetObjectValue(o));
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			internal Type GetWrapperType()
			{
				return typeof(MyWindows);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public override string ToString()
			{
				return base.ToString();
			}
		}

		private static ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.Devices.Computer> computerProvider;

		private static ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.ApplicationServices.User> userProvider;

		private static ApplicationHost.ThreadStaticInstance<MyWindows> windowsProvider;

		private static ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.Logging.Log> logProvider;

		internal static CloudDriveUI.Application Application
		{
			get
			{
				// Yields null when no WPF application is running. It throws InvalidCastException
				// if the current application is not CloudDriveUI.Application.
				return (CloudDriveUI.Application)System.Windows.Application.Current;
			}
		}

		internal static Microsoft.VisualBasic.Devices.Computer Computer
		{
			get
			{
				return computerProvider.GetInstance;
			}
		}

		internal static Microsoft.VisualBasic.ApplicationServices.User User
		{
			get
			{
				return userProvider.GetInstance;
			}
		}

		internal static MyWindows Windows
		{
			[DebuggerHidden]
			get
			{
				return windowsProvider.GetInstance;
			}
		}

		internal static Microsoft.VisualBasic.Logging.Log Log
		{
			get
			{
				return logProvider.GetInstance;
			}
		}

		/// <summary>
		/// The providers exist before any service property can be read, so the getters need no null
		/// checks.
		/// </summary>
		static MyServices2()
		{
			computerProvider = new ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.Devices.Computer>();
			userProvider = new ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.ApplicationServices.User>();
			windowsProvider = new ApplicationHost.ThreadStaticInstance<MyWindows>();
			logProvider = new ApplicationHost.ThreadStaticInstance<Microsoft.VisualBasic.Logging.Log>();
		}
	}
}
