using System;
using QUADETOR.EOBR;

namespace QUADETOR.UI.Controller.EOBR
{
    /// <summary>
    /// EobrEventArgs passes EOBR Event information between events
    /// </summary>
    public class EobrEventArgs
    {
        /// <summary>
        /// Value fo the return code
        /// </summary>
        private int _returnCode;

        /// <summary>
        /// Status record from EOBR.
        /// </summary>
        private StatusRecord _statusRecord;

        /// <summary>
        /// Overall connection state of the EOBR.
        /// </summary>
        private EobrReader.ConnectionState _connectionState;

        /// <summary>
        /// Default ctor for EventArgs class.  Added to support the ability to create
        /// an EobrEventArgs instance to be used in the Simulation.
        /// </summary>
        public EobrEventArgs()
        {
            // The parameterless constructor always supplies an empty StatusRecord, so StatusRecord
            // is non-null unless a caller sets it to null later.
            _statusRecord = new StatusRecord();
        }

        /// <summary>
        /// EobrEventArgs Constructor
        /// </summary>
        /// <param name="status">Status Record object</param>
        public EobrEventArgs(StatusRecord status)
        {
            // The record is stored as given, so it is null here if the caller passes null.
            _statusRecord = status;
        }

        /// <summary>
        /// Property to set and get the value of the return code
        /// </summary>
        public int ReturnCode
        {
            get { return _returnCode; }
            set { _returnCode = value; }
        }

        /// <summary>
        /// Property to set and get the Status object
        /// </summary>
        public StatusRecord StatusRecord
        {
            get { return _statusRecord; }
            set { _statusRecord = value; }
        }

        /// <summary>
        /// Only visible inside this assembly. Until set, it holds the enum's default (zero) value.
        /// </summary>
        internal EobrReader.ConnectionState ConnectionState
        {
            get { return _connectionState; }
            set { _connectionState = value; }
        }
    }
}
