/*
 * Orders TeamDriver objects by ascending StartTime for sorting, using DateTime.CompareTo, so
 * entries starting at the same instant compare as equal.
 */
using System;
using System.Collections.Generic;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Utility
{
    class TeamDriverComparer : System.Collections.Generic.IComparer<TeamDriver>
    {
        public int Compare(TeamDriver a, TeamDriver b)
        {
            // Order is determined by time
            DateTime x = a.StartTime;
            DateTime y = b.StartTime;
            return x.CompareTo(y);
        }
    }
}
