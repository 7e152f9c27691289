/*
 * Converts TimeSpan values to and from text, mapping TimeSpan.MinValue to null and null or empty
 * text back to MinValue. Other values use TimeSpan's ToString and Parse, so 1h30m round-trips as
 * "01:30:00".
 */
using System;

namespace QUADETOR.Shared.ProxyData.Utility
{
    internal class TimeSpanSerializer
    {
        internal static String ToString(TimeSpan ts)
        {
            String newTs;

            if (ts == TimeSpan.MinValue)
            {
                newTs = null;
            }
            else
            {
                newTs = ts.ToString();
            }

            return newTs;
        }

        internal static TimeSpan FromString(String ts)
        {
            TimeSpan newTs;

            if (ts == null || ts.Length == 0)
            {
                newTs = TimeSpan.MinValue;
            }
            else
            {
                // Text that TimeSpan.Parse cannot read throws here; there is no fallback.
                newTs = TimeSpan.Parse(ts);
            }

            return newTs;
        }
    }
}
