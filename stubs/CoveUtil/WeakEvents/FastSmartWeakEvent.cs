// Stand-in for the maker's CoveUtil library: an event that does not keep its subscribers alive.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CoveUtil.WeakEvents
{
    /// <summary>
    /// Holds each handler's target weakly, so a subscriber that is no longer used elsewhere is
    /// collected and dropped. Static handlers and compiler-generated closures (which nothing else
    /// would keep alive) are held strongly.
    /// </summary>
    public sealed class FastSmartWeakEvent<T> where T : class
    {
        private sealed class Handler
        {
            public MethodInfo Method;
            public WeakReference WeakTarget;
            public object StrongTarget;
            public bool IsStatic;

            public object Target
            {
                get { return StrongTarget ?? WeakTarget?.Target; }
            }

            public bool IsAlive
            {
                get { return IsStatic || Target != null; }
            }
        }

        private readonly List<Handler> _handlers = new List<Handler>();

        public FastSmartWeakEvent()
        {
            if (!typeof(Delegate).IsAssignableFrom(typeof(T)))
                throw new ArgumentException("T must be a delegate type.");
        }

        public void Add(T handler)
        {
            if (handler == null)
                return;
            lock (_handlers)
            {
                foreach (Delegate d in ((Delegate)(object)handler).GetInvocationList())
                {
                    object target = d.Target;
                    bool strong = target != null && target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false);
                    _handlers.Add(new Handler
                    {
                        Method = d.Method,
                        IsStatic = target == null,
                        StrongTarget = strong ? target : null,
                        WeakTarget = target != null && !strong ? new WeakReference(target) : null
                    });
                }
            }
        }

        public void Remove(T handler)
        {
            if (handler == null)
                return;
            lock (_handlers)
            {
                foreach (Delegate d in ((Delegate)(object)handler).GetInvocationList())
                {
                    int index = _handlers.FindIndex(h => h.Method == d.Method && ReferenceEquals(h.Target, d.Target));
                    if (index >= 0)
                        _handlers.RemoveAt(index);
                }
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            var calls = new List<Delegate>();
            lock (_handlers)
            {
                _handlers.RemoveAll(h => !h.IsAlive);
                foreach (var h in _handlers)
                {
                    object target = h.Target;
                    if (h.IsStatic || target != null)
                        calls.Add(Delegate.CreateDelegate(typeof(T), target, h.Method));
                }
            }
            foreach (var call in calls)
            {
                try
                {
                    call.DynamicInvoke(sender, e);
                }
                catch (TargetInvocationException ex)
                {
                    ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
