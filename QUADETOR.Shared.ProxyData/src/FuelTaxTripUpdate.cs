/*
 * Bundles a serial number, a user name, a password and a company name as four plain string
 * properties. Unlike the other classes in this namespace it doesn't derive from ProxyBase. None of
 * its fields has an initializer, so all four start null.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for FuelTaxTripUpdate
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class FuelTaxTripUpdate
	{
		private string _eobrSerialNumber;
		private string _dmoUsername;
		private string _dmoPassword;
		private string _companyName;

		public string EobrSerialNumber
		{
			get{ return _eobrSerialNumber; }
			set{ _eobrSerialNumber = value; }
		}

		public string DmoUsername
		{
			get{ return _dmoUsername; }
			set{ _dmoUsername = value; }
		}

		public string DmoPassword
		{
			get{ return _dmoPassword; }
			set{ _dmoPassword = value; }
		}

		public string CompanyName
		{
			get{ return _companyName; }
			set{ _companyName = value; }
		}
	}
}
