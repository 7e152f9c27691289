/*
 * Holds the outcome of a login for transfer as XML: whether the employee authenticated, who they
 * are, flags for a password change and for the client version, the EmployeeRule that applies, and
 * a clock synchronization time. Plain properties serialize as themselves. The timestamp is hidden
 * behind XmlIgnore and travels as a string through DateTimeSerializer instead.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class AuthenticationInfo : ProxyBase
    {
        #region Data Contract Serialized Members
        bool _isAuthenticated;
        string _employeeId;
        string _employeeFullName;
        string _employeeCode;
        /// <summary>
        /// Both flags default to true. An instance read from XML that lacks these elements
        /// therefore asks for a password change and reports the client version as current.
        /// </summary>
        bool _requiredToChangePassword = true;
        bool _isClientAppVersionCurrent = true;
        DateTime _clockSyncTimestamp = DateTime.MinValue;
        EmployeeRule _empRule;
        #endregion

        #region Serialization Properties
        public bool IsAuthenticated
        {
            get { return this._isAuthenticated; }
            set { this._isAuthenticated = value; }
        }

        public string EmployeeId
        {
            get { return this._employeeId; }
            set { this._employeeId = value; }
        }

        public string EmployeeFullName
        {
            get { return this._employeeFullName; }
            set { this._employeeFullName = value; }
        }

        public string EmployeeCode
        {
            get { return _employeeCode; }
            set { _employeeCode = value; }
        }

        public bool RequiredToChangePassword
        {
            get { return _requiredToChangePassword; }
            set { _requiredToChangePassword = value; }
        }

        public bool IsClientAppVersionCurrent
        {
            get { return _isClientAppVersionCurrent; }
            set { _isClientAppVersionCurrent = value; }
        }

        public EmployeeRule EmployeeRule
        {
            get { return _empRule; }
            set { _empRule = value; }
        }

        [XmlIgnoreAttribute]
        public DateTime ClockSynchronizationTimestampUtc
        {
            get { return _clockSyncTimestamp; }
            set { _clockSyncTimestamp = value; }
        }
        /// <summary>
        /// XmlSerializer writes this string form as ClockSyncTimestamp. The setter parses it and
        /// then marks the kind as Utc with SpecifyKind, which relabels the ticks without converting
        /// them, so the parsed clock value is taken as UTC exactly as it stands.
        /// </summary>
        [XmlElementAttribute(ElementName = "ClockSyncTimestamp")]
        public string ClockSynchronizationTimestampXS
        {
            get { return DateTimeSerializer.ToString(_clockSyncTimestamp); }
            set
            {
                _clockSyncTimestamp = DateTimeSerializer.FromString(value);
                _clockSyncTimestamp = DateTime.SpecifyKind(_clockSyncTimestamp, DateTimeKind.Utc);
            }
        }
        #endregion
    }
}
