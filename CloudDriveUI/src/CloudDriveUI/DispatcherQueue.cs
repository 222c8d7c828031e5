using System;
using System.Windows.Threading;

namespace CloudDriveUI
{
	/// <summary>
	/// Queues calls onto the thread that created it, which is the UI thread for Main's queue.
	/// </summary>
	internal sealed class DispatcherQueue
	{
		private readonly Dispatcher _Dispatcher = Dispatcher.CurrentDispatcher;

		/// <summary>
		/// True when called from another thread than the queue's.
		/// </summary>
		public bool NeedsMarshal()
		{
			return !_Dispatcher.CheckAccess();
		}

		/// <summary>
		/// Runs Method with Args on the queue's thread later, in order. Key names the caller;
		/// every call runs, also several under one key.
		/// </summary>
		public void Enqueue(string Key, Delegate Method, object[] Args)
		{
			// Queued as one Action at Normal priority, an overload that Mono's WindowsBase also
			// carries out.
			_Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => Method.DynamicInvoke(Args)));
		}
	}

	/// <summary>
	/// A call without arguments, queued through DispatcherQueue or run on a pool thread.
	/// </summary>
	internal delegate void UpdateCallback();
}
