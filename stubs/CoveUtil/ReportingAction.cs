// Stand-in for the maker's CoveUtil library: runs an action and reports the error it throws.
using System;

namespace CoveUtil
{
    public sealed class ReportingAction
    {
        private readonly bool _report;
        private readonly bool _rethrow;

        /// <param name="report">Write an error report (ErrorReporting) when the action throws.</param>
        /// <param name="rethrow">Let the error go on to the caller afterwards.</param>
        public ReportingAction(bool report, bool rethrow)
        {
            _report = report;
            _rethrow = rethrow;
        }

        public void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.ToString());
                if (_report)
                    ErrorReporting.Report(ex);
                if (_rethrow)
                    throw;
            }
        }
    }
}
