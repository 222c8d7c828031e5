using System;

namespace CloudDriveService.Cloud
{
    /// <summary>
    /// A thread that reads from or writes to the provider. Current is the one running on this
    /// thread (null on other threads); a provider that throttles backs its reads or writes off.
    /// </summary>
    internal sealed class IoThread
    {
        public enum IoThreadTypes
        {
            Read,
            Write,
        }

        [ThreadStatic]
        private static IoThread _current;

        public IoThread(IoThreadTypes ioThreadType)
        {
            IoThreadType = ioThreadType;
            Throttling = new IoThrottling();
        }

        public static IoThread Current
        {
            get { return _current; }
            set { _current = value; }
        }

        public IoThreadTypes IoThreadType { get; private set; }
        public IoThrottling Throttling { get; private set; }

        /// <summary>
        /// The wait before each read and each write: every back-off doubles it, from 100 ms up to
        /// 30 s.
        /// </summary>
        public sealed class IoThrottling
        {
            private static readonly TimeSpan FirstDelay = TimeSpan.FromMilliseconds(100);
            private static readonly TimeSpan LongestDelay = TimeSpan.FromSeconds(30);

            public TimeSpan ReadDelay { get; private set; }
            public TimeSpan WriteDelay { get; private set; }

            public void BackoffRead()
            {
                ReadDelay = Next(ReadDelay);
            }

            public void BackoffWrite()
            {
                WriteDelay = Next(WriteDelay);
            }

            private static TimeSpan Next(TimeSpan delay)
            {
                return delay == TimeSpan.Zero ? FirstDelay : TimeSpan.FromTicks(Math.Min(delay.Ticks * 2, LongestDelay.Ticks));
            }
        }
    }
}
