/*
 * Holds the make, model, serial number, source address and bus type reported for one device found
 * on the vehicle bus; the object does no checks or conversion of its own.
 */
namespace QUADETOR.EOBR
{
    /// <summary>
    /// Container for devices on jBus.
    /// </summary>

    public class JbusDeviceInfo
    {
        /// <summary>
        /// Kept as a raw byte rather than ActiveBusType, so a caller must cast it; the default 0
        /// matches ActiveBusType.Unknown.
        /// </summary>
        private byte _activeBusType = 0;
        /// <summary>
        /// The three strings stay null until a value is set, so readers must allow for null.
        /// </summary>
        private string _make = null;
        private string _model = null;
        private string _serialNum = null;
        private ushort _sourceDev = 0;

        public byte CurrentActiveBusType
        {
            set { this._activeBusType = value; }
            get { return this._activeBusType; }
        }

        public string Make
        {
            set { this._make = value; }
            get { return this._make; }
        }

        public string Model
        {
            set { this._model = value; }
            get { return this._model; }
        }

        public string SerialNumber
        {
            set { this._serialNum = value; }
            get { return this._serialNum; }
        }

        public ushort SourceDevice
        {
            set { this._sourceDev = value; }
            get { return this._sourceDev; }
        }

    }
}
