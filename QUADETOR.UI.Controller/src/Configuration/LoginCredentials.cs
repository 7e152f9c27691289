/*
 * Holds one user's login details for XML serialization. Each timestamp is kept twice, as an
 * XmlIgnore DateTime and as a string that is serialized in its place, and each setter keeps its
 * partner in step. When a record is read back, the string setter parses the text and fills the
 * DateTime, marked as UTC.
 */
using System;
using System.Xml.Serialization;

using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller.Configuration
{
    public class LoginCredentials : ProxyBase
    {
        #region Constructors

        public LoginCredentials()
        {
        }

        /// <summary>
        /// Stamps the last login with DateTime.Now. Going through the property setter also fills
        /// the serialized string form.
        /// </summary>
        public LoginCredentials(String username, String password, String employeeId,
                                String employeeCode, String employeeFullName)
        {
            this.Username = username;
            this.Password = password;
            this.EmployeeId = employeeId;
            this.EmployeeFullName = employeeFullName;
            this.EmployeeCode = employeeCode;
            this.LastLoginTimestampUtc = DateTime.Now;
        }

        #endregion

        #region Accessors

        public String Username
        {
            get { return _username; }
            // Stored upper-cased, so "jsmith" reads back as "JSMITH"; assigning null throws.
            set { _username = value.ToUpper(); }
        }

        public String Password
        {
            get { return _password; }
            set { _password = value;}
        }

        public String EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; }
        }

        public String EmployeeCode
        {
            get { return _employeeCode; }
            set { _employeeCode = value; }
        }

        public String EmployeeFullName
        {
            get { return _employeeFullName; }
            set { _employeeFullName = value; }
        }

        /// <summary>
        /// Kept out of the XML; LastLoginTimestampStr carries it instead.
        /// </summary>
        [XmlIgnore]
        public DateTime LastLoginTimestampUtc
        {
            get { return _lastLoginTimestampUtc; }
            set 
            {
                _lastLoginTimestampUtc = value;
                // ToString uses the current culture, and the string setter parses with
                // DateTime.Parse in the current culture, so the round trip depends on the culture
                // being the same.
                _lastLoginTimestampStr = _lastLoginTimestampUtc.ToString(); 
            }
        }

        [XmlIgnore]
        public DateTime LastLogoutTimestampUtc
        {
            get { return _lastLogoutTimestampUtc; }
            set
            {
                _lastLogoutTimestampUtc = value;
                _lastLogoutTimestampStr = _lastLogoutTimestampUtc.ToString();
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Performs no conversion, so records of any older version load unchanged.
        /// </summary>
        public override void PerformVersionUpdate(Version oldVersion)
        {
        }

        #endregion

        #region Serialization Methods

        /// <summary>
        /// Set by the XML serializer on load. Non-empty text is parsed, marked as UTC without
        /// shifting the clock value, and passed through LastLoginTimestampUtc, which rewrites the
        /// string in its own format. Null or empty text resets the DateTime to MinValue but keeps
        /// the text. Text that cannot be parsed throws FormatException.
        /// </summary>
        public String LastLoginTimestampStr
        {
            get { return _lastLoginTimestampStr; }
            set
            {
                _lastLoginTimestampStr = value;
                if ((_lastLoginTimestampStr != null) && (_lastLoginTimestampStr.Length > 0))
                {
                    DateTime dt = DateTime.Parse(_lastLoginTimestampStr);
                    dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                    this.LastLoginTimestampUtc = dt;
                }
                else
                {
                    _lastLoginTimestampUtc = DateTime.MinValue;
                }
            }
        }


        /// <summary>
        /// Same parse-and-mirror steps as LastLoginTimestampStr, applied to the logout time.
        /// </summary>
        public String LastLogoutTimestampStr
        {
            get { return _lastLogoutTimestampStr; }
            set
            {
                _lastLogoutTimestampStr = value;
                if ((_lastLogoutTimestampStr != null) && (_lastLogoutTimestampStr.Length > 0))
                {
                    DateTime dt = DateTime.Parse(_lastLogoutTimestampStr);
                    dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
                    this.LastLogoutTimestampUtc = dt;
                }
                else
                {
                    _lastLogoutTimestampUtc = DateTime.MinValue;
                }
            }
        }
        #endregion

        #region Variables

        private String _username;
        private String _password;
        private String _employeeId;
        private String _employeeCode;
        private String _employeeFullName;

        private String _lastLoginTimestampStr;
        private String _lastLogoutTimestampStr;

        /// <summary>
        /// MinValue means "never set"; PersistBase's DateTime AddParm stores it as DBNull.
        /// </summary>
        private DateTime _lastLoginTimestampUtc = DateTime.MinValue;
        private DateTime _lastLogoutTimestampUtc = DateTime.MinValue;

        #endregion
    }
}
