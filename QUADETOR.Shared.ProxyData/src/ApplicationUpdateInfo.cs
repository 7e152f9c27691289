/*
 * Carries the result of an application update check as four read/write properties over private
 * fields, so XmlSerializer writes each one as an element named after its property.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
    [Serializable]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public class ApplicationUpdateInfo : ProxyBase
    {
        #region Data Contract Serialized Members
        /// <summary>
        /// No property validates its value or ties it to another, so setting IsAvailable to false
        /// does not clear NewVersion or DownloadUrl, and both strings stay null until assigned.
        /// </summary>
        private bool _isAvailable;       
        private string _newVersion;
        private bool _includesFirmwareUpdate;
        private string _downloadUrl;
        #endregion

        #region Serialization Properties
        public bool IsAvailable
        {
            get { return this._isAvailable; }
            set { this._isAvailable = value; }
        }
        public string NewVersion
        {
            get { return _newVersion; }
            set { _newVersion = value; }
        }
        public bool IncludesFirmwareUpdate
        {
            get { return _includesFirmwareUpdate; }
            set { _includesFirmwareUpdate = value; }
        }
        public string DownloadUrl
        {
            get { return _downloadUrl; }
            set { _downloadUrl = value; }
        }
        #endregion
    }
}
