// Stand-in for Enterprise Library Logging's Logger (not served on NuGet): writes each entry through System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public static class Logger
    {
        public static void Write(object message, string category, int priority, int eventId, TraceEventType severity)
        {
            Trace.WriteLine(string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}: {4}", DateTime.Now, severity, priority, eventId, message), category);
        }
    }
}
