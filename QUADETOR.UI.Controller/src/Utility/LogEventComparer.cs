/*
 * Orders LogEvent objects by ascending StartTime for sorting, using DateTime.CompareTo, so events
 * starting at the same instant compare as equal.
 */
using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Utility
{
    class LogEventComparer : System.Collections.Generic.IComparer<LogEvent>
    {
        public int Compare(LogEvent a, LogEvent b)
        {
            // Order is determined by time
            DateTime x = a.StartTime;
            DateTime y = b.StartTime;
            return x.CompareTo(y);
        }
    }
}
