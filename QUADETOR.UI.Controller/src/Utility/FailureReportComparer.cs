/*
 * Orders FailureReport objects by ascending StartTime for sorting, using DateTime.CompareTo, so
 * reports starting at the same instant compare as equal.
 */
using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Utility
{
    class FailureReportComparer : System.Collections.Generic.IComparer<FailureReport>
    {
        public int Compare(FailureReport a, FailureReport b)
        {
            // Order is determined by time
            DateTime x = a.StartTime;
            DateTime y = b.StartTime;
            return x.CompareTo(y);
        }
    }
}
