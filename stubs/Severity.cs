// Stands in for the maker's PRIRORA.Severity library, which can't be had here.
using System.Diagnostics;

namespace PRIRORA.Severity
{
    public class SeverityTraceSource
    {
        private readonly string m_name;

        public SeverityTraceSource(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// Writes the formatted message, with this source's name and the event type, to the trace
        /// output.
        /// </summary>
        public void TraceEvent(TraceEventType eventType, int id, string format, params object[] args)
        {
            Trace.WriteLine(string.Format(format, args), $"{m_name} {eventType} {id}");
        }
    }
}
