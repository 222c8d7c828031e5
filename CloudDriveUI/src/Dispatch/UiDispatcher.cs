using System;
using System.Threading;

namespace Dispatch
{
	internal sealed class UiDispatcher
	{
		private SynchronizationContext context;

		public UiDispatcher()
		{
			this.context = SynchronizationContext.Current;
		}

		public void InvokeOnContext(MulticastDelegate method, object[] args)
		{
			InvokeOnContext(this.context, method, args);
		}

		public static void InvokeOnContext(SynchronizationContext context, MulticastDelegate method, object[] args)
		{
			if (context != null)
			{
				try
				{
					context.Send(InvokeCallback, new object[] { method, args });
				}
				catch (ObjectDisposedException)
				{
				}
				return;
			}
			InvokeDelegate(method, args);
		}

		private static void InvokeCallback(object state)
		{
			object[] args = (object[])state;
			InvokeDelegate((MulticastDelegate)args[0], (object[])args[1]);
		}

		private static void InvokeDelegate(MulticastDelegate method, object[] args)
		{
			if (method != null)
			{
				method.DynamicInvoke(args);
			}
		}
	}
}
