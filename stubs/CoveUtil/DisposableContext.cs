// Stand-in for the maker's CoveUtil library: a context that runs an action when disposed (the
// store's lock contexts release the lock).
using System;
using System.Threading;

namespace CoveUtil
{
    public sealed class DisposableContext : IDisposable
    {
        private Action _onDispose;

        public DisposableContext(Action onDispose)
        {
            _onDispose = onDispose;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _onDispose, null)?.Invoke();
        }
    }
}
