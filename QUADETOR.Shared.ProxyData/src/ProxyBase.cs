/*
 * Base class that gives each derived type a PrimaryKey left out of XML, so a deserialized object
 * starts at -1, and a virtual PerformVersionUpdate that does nothing unless overridden.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class ProxyBase
    {
        [XmlIgnoreAttribute]
        public int PrimaryKey
        {
            get { return _primaryKey; }
            set { _primaryKey = value; }
        }
        public virtual void PerformVersionUpdate(Version oldVersion)
        {
        }
        /// <summary>
        /// -1 is the unset default, and 0 counts as set.
        /// </summary>
        public bool IsPrimaryKeySet()
        {
            return (this.PrimaryKey >= 0);
        }
        private int _primaryKey = -1;
        public static Version Version = new Version("1.0.0.0");
    }
}
