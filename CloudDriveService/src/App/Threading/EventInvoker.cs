using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Threading;


namespace App.Threading
{
    internal sealed class EventInvoker
    {
        // Fields
        private SynchronizationContext context;
        // Methods
        public EventInvoker()
        {
            // Captures the context of the constructing thread, so construct it on the thread
            // handlers should run on. Where Current is null, calls run inline on the caller's
            // thread.
            context = SynchronizationContext.Current;
            return;
        }

        public void Invoke(MulticastDelegate handler, object[] arguments)
        {
            Invoke(context, handler, arguments);
            return;
        }

        public static void Invoke(SynchronizationContext context, MulticastDelegate handler, object[] arguments)
        {
            bool hasContext;
            if (hasContext = context != null)
            {
                try
                {
                    // Send blocks until the handler returns. The delegate and its arguments are
                    // packed into one state object because the callback takes a single argument.
                    context.Send(OnSend, (new object[] { handler, arguments }));
                }
                catch (ObjectDisposedException ex)
                {
                    // ObjectDisposedException is swallowed; the VB Err state is set and then
                    // cleared.
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            }
            else
                InvokeDirect(handler, arguments);
            return;
        }

        private static void OnSend(object state)
        {
            var parts = (object[])state;
            InvokeDirect((MulticastDelegate)(parts[0]), (object[])(parts[1]));
            return;
        }

        private static void InvokeDirect(MulticastDelegate handler, object[] arguments)
        {
            bool hasHandler;
            if (hasHandler = handler != null)
                handler.DynamicInvoke(arguments);
            return;
        }
    }
}
