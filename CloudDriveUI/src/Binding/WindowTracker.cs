/*
 * Keeps weak references to windows passed to Register and, when the service state changes to
 * Ready, queues a close of each window still alive onto the shared dispatcher queue under the
 * "ConnectionState" key. One static lock guards the list. Dead references are pruned on each
 * registration, on each window close and after each Ready sweep. The static constructor subscribes
 * to the service state event once, before any member is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using CloudDriveUI;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Binding
{
	internal sealed class WindowTracker
	{
		/// <summary>
		/// Weak references let a listed window still be collected; entries whose target is gone are
		/// removed by PruneDeadReferences.
		/// </summary>
		private static List<WeakReference> trackedWindows;

		private static object syncLock;

		private static void PruneDeadReferences()
		{
			checked
			{
				lock (global::Binding.WindowTracker.syncLock)
				{
					// The loop runs over a snapshot, because removing from the list while
					// enumerating it directly would throw.
					WeakReference[] array = global::Binding.WindowTracker.trackedWindows.ToArray();
					for (int i = 0; i < array.Length; i++)
					{
						WeakReference weakReference = array[i];
						if (!weakReference.IsAlive)
						{
							global::Binding.WindowTracker.trackedWindows.Remove(weakReference);
						}
					}
				}
			}
		}

		static WindowTracker()
		{
			global::Binding.WindowTracker.trackedWindows = new List<WeakReference>();
			global::Binding.WindowTracker.syncLock = RuntimeHelpers.GetObjectValue(new object());
			global::CloudDriveUI.Main.ServiceStateChangedWeak += new EventHandler<global::CloudDriveUI.Main.ServiceStateChangedEventArgs>(global::Binding.WindowTracker.OnServiceStateChanged);
		}

		public static void Register(Window a)
		{
			lock (global::Binding.WindowTracker.syncLock)
			{
				// Monitor locks are reentrant, so PruneDeadReferences taking syncLock again on
				// this thread does not deadlock.
				global::Binding.WindowTracker.PruneDeadReferences();
				global::Binding.WindowTracker.trackedWindows.Add(new WeakReference(a));
				a.Closed += global::Binding.WindowTracker.OnWindowClosed;
			}
		}

		private static void OnWindowClosed(object sender, EventArgs e)
		{
			Window window = sender as Window;
			if (window != null)
			{
				// Pruning here removes only references whose window has already been collected; a
				// window that has just closed may still be reachable and stay listed.
				window.Closed -= global::Binding.WindowTracker.OnWindowClosed;
				global::Binding.WindowTracker.PruneDeadReferences();
			}
		}

		private static void OnServiceStateChanged(object sender, global::CloudDriveUI.Main.ServiceStateChangedEventArgs e)
		{
			if (e.NewServiceState == global::CloudDriveComm.Comm.ServiceStates.Ready)
			{
				lock (global::Binding.WindowTracker.syncLock)
				{
					WeakReference[] array = global::Binding.WindowTracker.trackedWindows.ToArray();
					for (int i = 0; i < array.Length; i++)
					{
						WeakReference weakReference = array[i];
						// Each window gets its own holder, so each queued action closes its own
						// window rather than whichever window was read last.
						global::Binding.WindowTracker.WindowHolder holder = new global::Binding.WindowTracker.WindowHolder(null);
						holder.window = (weakReference.Target as Window);
						if (holder.window != null)
						{
							global::CloudDriveUI.Main.DispatcherQueue.Enqueue("ConnectionState", new global::System.Action(holder.CloseWindow), new object[0]);
						}
					}
					global::Binding.WindowTracker.PruneDeadReferences();
				}
			}
		}

		internal sealed class WindowHolder
		{
			public Window window;

			public WindowHolder(global::Binding.WindowTracker.WindowHolder other)
			{
				if (other != null)
				{
					this.window = other.window;
				}
			}

			[SpecialName]
			internal void CloseWindow()
			{
				try
				{
					// Any exception from Close is recorded and then cleared at once, so a failing
					// close does not escape the queued action.
					this.window.Close();
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();
				}
			}
		}
	}
}
