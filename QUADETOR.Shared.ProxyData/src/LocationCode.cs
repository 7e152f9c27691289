/*
 * Pairs a location string with a code string; both start null and the class has no logic beyond
 * the two properties.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for LocationCode
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class LocationCode : ProxyBase
	{
		private	string	_location;
		private	string	_code;

		public string Location
		{ 
			get {return _location;}
			set {_location = value;}
		}

		public string Code
		{ 
			get {return _code;}
			set {_code = value;}
		}

		public LocationCode()
		{		
		}
	}
}
