// Stand-in for the maker's diagnostics library (no registry serves it): writes each event
// log entry as one line to standard error.
using System;

namespace Sage.Diagnostics
{
    public enum MessageType
    {
        Information,
        FailureAudit
    }

    public static class EventLogger
    {
        public static void WriteMessage(string source, string message, MessageType type)
        {
            Console.Error.WriteLine("{0}\t{1}\t{2}", type, source, message);
        }
    }
}
