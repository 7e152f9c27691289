/*
 * Wraps an array of FailureReport objects. IsEmpty is true when the array is null or has no
 * entries, and because it is get-only, XML serialization does not write it.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class FailureReportList : ProxyBase
    {
        #region FIELDS
        private FailureReport[] _failureReports = null;
        #endregion

        #region PROPERTIES
        public FailureReport[] FailureReports
        {
            get { return _failureReports; }
            set { _failureReports = value; }
        }

        public bool IsEmpty { get { return (_failureReports == null || _failureReports.Length == 0); } }
        #endregion
    }
}
