/*
 * Wraps an array of EmployeeLog so several logs travel as one XML document. The array is null
 * until assigned, so callers must check before enumerating it.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class EmployeeLogList : ProxyBase
    {
        #region Data Contract Serialized Members
        private EmployeeLog[] _employeeLogs;
        #endregion


        #region Serialization Properties
        public EmployeeLog[] EmployeeLogs 
        { 
            get { return this._employeeLogs; }
            set { this._employeeLogs = value; }
        }
        #endregion
    }
}
