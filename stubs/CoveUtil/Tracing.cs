// Stand-in for the maker's CoveUtil library: tracing of a component's areas through the
// component's tracing host.
using System;
using System.Diagnostics;

namespace CoveUtil
{
    /// <summary>
    /// Where the traces of this program's components go: System.Diagnostics.Trace, with the area
    /// as the category.
    /// </summary>
    public sealed class ComponentTracingHost
    {
        public static ComponentTracingHost Instance { get; } = new ComponentTracingHost();

        public void Write(string area, TraceEventType level, string text)
        {
            Trace.WriteLine(level + ": " + text, area);
        }
    }

    /// <summary>
    /// Traces of one area (a member of the component's area enum).
    /// </summary>
    public sealed class Tracing<TArea> where TArea : struct
    {
        private readonly ComponentTracingHost _host;
        private readonly TArea _area;

        public Tracing(ComponentTracingHost host, TArea area)
        {
            _host = host;
            _area = area;
        }

        public void TraceWarning(string format, params object[] args)
        {
            _host.Write(_area.ToString(), TraceEventType.Warning, string.Format(format, args));
        }
    }
}
