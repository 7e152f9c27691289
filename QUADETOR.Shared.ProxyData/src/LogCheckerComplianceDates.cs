/*
 * Holds a compliance date with a description and an integer item value. The date is one field
 * exposed as a DateTime hidden from XML and as a DateTimeSerializer string under the name
 * ComplianceDate.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for LogCheckerComplianceDates
	/// </summary> 
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class LogCheckerComplianceDates : ProxyBase
	{
		#region FIELDS
		/// <summary>
		/// Defaults to the local clock at construction rather than MinValue as elsewhere in this
		/// namespace, so a fresh instance already carries a date.
		/// </summary>
		private DateTime _ComplianceDate = DateTime.Now;//local time

		private string _Description;
		private Int32 _ItemEnum;
		#endregion

		#region CONSTRUCTOR
		public LogCheckerComplianceDates()
		{}
		#endregion

		#region PROPERTIES
		[XmlIgnore]
		public DateTime ComplianceDate
		{
			get {return _ComplianceDate;}
			set {_ComplianceDate = value;}
		}

		[XmlElement(ElementName="ComplianceDate")]
		public string ComplianceDateXS 
		{ 
			get { return DateTimeSerializer.ToString(_ComplianceDate); }
			set { _ComplianceDate = DateTimeSerializer.FromString(value); } 
		}

        public string Description
		{
			get {return _Description;}
			set {_Description = value;}
		}

		public Int32 ItemEnum
		{
			get {return _ItemEnum;}
			set {_ItemEnum = value;}
		}
		#endregion
	}
}
