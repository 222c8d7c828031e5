// Stand-in for the maker's CoveUtil library: running a block again after the failures that its
// handler says to retry.
using System;

namespace CoveUtil
{
    public static class RetryBlock
    {
        /// <summary>
        /// What the handler sees of a failure, and where it says whether to run the block again.
        /// </summary>
        public sealed class Control<TException> where TException : Exception
        {
            public TException BlockException { get; internal set; }
            /// <summary>1 at the first failure, 2 at the second in a row, and so on.</summary>
            public int ConsecutiveFailureCount { get; internal set; }
            public bool ShouldRetry { get; set; }
        }

        /// <summary>
        /// Runs the block until it returns. After each TException the handler is called; unless it
        /// sets ShouldRetry the exception goes on to the caller. Other exceptions are not caught.
        /// </summary>
        public static T Run<TException, T>(Func<T> block, Action<Control<TException>> handler) where TException : Exception
        {
            var control = new Control<TException>();
            while (true)
            {
                try
                {
                    return block();
                }
                catch (TException ex)
                {
                    control.BlockException = ex;
                    control.ConsecutiveFailureCount++;
                    control.ShouldRetry = false;
                    handler(control);
                    if (!control.ShouldRetry)
                        throw;
                }
            }
        }
    }
}
