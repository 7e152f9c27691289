/*
 * Wraps an array of LogEvent objects as a serializable proxy type; the property stores and returns
 * the array as given, so it may be null and any caller holding it sees later changes to its
 * elements.
 */
namespace QUADETOR.Shared.ProxyData
{
    using System;
    [Serializable]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class LogEventList : ProxyBase
    {
        private LogEvent[] _logEvents;

        /// <summary>
        /// Array of LogEvent objects.
        /// </summary>
        public LogEvent[] LogEvents 
        {
            get
            {
                return this._logEvents;
            }
            set
            {
                this._logEvents = value;
            }
        }
    }
}
