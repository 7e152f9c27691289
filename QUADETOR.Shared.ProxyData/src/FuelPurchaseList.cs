/*
 * Wraps an array of FuelPurchase objects for serialization. The array starts null and the empty
 * constructor sets nothing, so readers must allow for null.
 */
using System;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for FuelPurchaseList
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class FuelPurchaseList : ProxyBase
	{
		#region FIELDS
		private	FuelPurchase[] _fuelPurchases;
		#endregion
		#region CONSTRUCTORS
		public FuelPurchaseList()
		{}

		#endregion
		#region PROPERTIES
		public FuelPurchase[] FuelPurchases
		{
			get { return _fuelPurchases; }
			set { _fuelPurchases = value; }
		}

		#endregion
	}
}
