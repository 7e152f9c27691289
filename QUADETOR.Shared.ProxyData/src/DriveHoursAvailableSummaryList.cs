/*
 * Wraps an array of DriverHoursAvailableSummary so a batch serializes as one XML document; the
 * array is null until assigned.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class DriveHoursAvailableSummaryList : ProxyBase
    {
        public DriverHoursAvailableSummary[] DriverHoursAvailableSummaries { get; set; }
    }
}
