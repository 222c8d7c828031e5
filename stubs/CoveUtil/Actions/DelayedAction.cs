// Stand-in for the maker's CoveUtil library: runs an action a little later, once for a burst of
// requests.
using System;
using System.Threading;

namespace CoveUtil.Actions
{
    /// <summary>
    /// CallSoon runs the action delayMs after the first call of a burst (later calls in the burst
    /// only replace the action), and never sooner than minIntervalMs after the previous run. The
    /// action runs on a thread-pool thread.
    /// </summary>
    public sealed class DelayedAction
    {
        private readonly int _delayMs;
        private readonly int _minIntervalMs;
        private readonly object _lock = new object();
        private readonly Timer _timer;
        private Action _action;
        private DateTime _lastRunUtc = DateTime.MinValue;

        public DelayedAction(int delayMs, int minIntervalMs)
        {
            _delayMs = delayMs;
            _minIntervalMs = minIntervalMs;
            _timer = new Timer(Run);
        }

        public void CallSoon(Action action)
        {
            lock (_lock)
            {
                bool pending = _action != null;
                _action = action;
                if (pending)
                    return;
                double sinceLastRun = (DateTime.UtcNow - _lastRunUtc).TotalMilliseconds;
                _timer.Change((long)Math.Max(_delayMs, _minIntervalMs - sinceLastRun), Timeout.Infinite);
            }
        }

        private void Run(object state)
        {
            Action action;
            lock (_lock)
            {
                action = _action;
                _action = null;
                _lastRunUtc = DateTime.UtcNow;
            }
            action?.Invoke();
        }
    }
}
