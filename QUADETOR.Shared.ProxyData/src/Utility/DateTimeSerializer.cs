using System;

namespace QUADETOR.Shared.ProxyData.Utility
{
    /// <summary>
    /// Shared string format for DateTime fields in the XML exchange, using a four-digit year and a
    /// 12-hour clock.
    /// </summary>
    internal class DateTimeSerializer
    {
        // Supports the "tt" am/pm designator
        internal static String ToString(DateTime ts)
        {
            String newTs;
            // MinValue is the "unset" marker. Mapping it to null makes XmlSerializer leave the
            // element out.
            if (ts == DateTime.MinValue)
            {
                newTs = null;
            }
            else
            {
                // The 12-hour "hh" needs the "tt" designator, or 1 AM and 1 PM would produce the
                // same text.
                newTs = System.Xml.XmlConvert.ToString(ts, "M/d/yyyy hh:mm:ss tt");
            }

            return newTs;
        }

        // Supports the "tt" am/pm designator
        internal static DateTime FromString(String ts)
        {
            DateTime newTs;
            // Null or empty input maps back to MinValue, which mirrors ToString.
            if (ts == null || ts.Length == 0)
            {
                newTs = DateTime.MinValue;
            }
            else
            {
                try
                {
                    newTs = System.Xml.XmlConvert.ToDateTime(ts, "M/d/yyyy hh:mm:ss tt");
                }
                catch (Exception)
                {
                    // Falls back to a culture-dependent parse for text not in the fixed format,
                    // such as the earlier two-digit year. If this parse also fails, its exception
                    // reaches the caller.
                    newTs = DateTime.Parse(ts);
                }
            }

            return newTs;
        }
    }
}
