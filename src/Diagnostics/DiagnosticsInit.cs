using System;
using System.Diagnostics;

namespace PRIRORA.OscControl.Assigner.Diagnostics
{
    public static class DiagnosticsInit
    {
        private static readonly object s_lock = new object();
        private static bool s_initialised;

        /// <summary>
        /// From the first call on, the module's trace output reaches the standard error stream.
        /// Later calls change nothing.
        /// </summary>
        public static void Init()
        {
            lock (s_lock)
            {
                if (s_initialised) return;

                Trace.Listeners.Add(new StandardErrorTraceListener());
                s_initialised = true;
            }
        }

        /// <summary>
        /// Writes to whatever the standard error stream is at the time of writing.
        /// </summary>
        private sealed class StandardErrorTraceListener : TraceListener
        {
            public override void Write(string message)
            {
                Console.Error.Write(message);
            }

            public override void WriteLine(string message)
            {
                Console.Error.WriteLine(message);
            }
        }
    }
}
