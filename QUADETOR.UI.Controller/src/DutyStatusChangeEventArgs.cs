/*
 * Carries the details of one duty status change as a plain mutable object: log date, timestamp,
 * new duty status, location, whether the vehicle is moving, and rule set. Each property reads and
 * writes its own private field with no checks, and the class does not derive from EventArgs.
 */
using System;
using QUADETOR.Shared.ProxyData;

namespace QUADETOR.UI.Controller
{
    public class DutyStatusChangeEventArgs
    {
        public DutyStatusChangeEventArgs() { }

        #region Private data members

        private DateTime _logDate;

        private DateTime _timestamp;

        private DutyStatusEnum _dutyStatus;

        /// <summary>
        /// Stays null until set, since the parameterless constructor assigns nothing.
        /// </summary>
        private Location _location;

        private bool _isVehicleInMotion;

        private RuleSetTypeEnum _ruleset;

        #endregion Private data members

        #region Public data properties

        public DateTime LogDate
        {
            get { return _logDate; }
            set { _logDate = value; }
        }
        
        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }
        
        public DutyStatusEnum DutyStatus
        {
            get { return _dutyStatus; }
            set { _dutyStatus = value; }
        }
        
        public Location Location
        {
            get { return _location; }
            set { _location = value; }
        }
        
        public bool IsVehicleInMotion
        {
            get { return _isVehicleInMotion; }
            set { _isVehicleInMotion = value; }
        }

        public RuleSetTypeEnum Ruleset
        {
            get { return _ruleset; }
            set { _ruleset = value; }
        }

        #endregion Public data properties
    }
}
