/*
 * Describes one fuel purchase: amount and unit, state code, fuel classification, date, cost,
 * vendor, invoice and tractor number. The purchase date lives in one field exposed as a DateTime
 * hidden from XML and as a DateTimeSerializer string that XML writes under the name PurchaseDate.
 * Amount and cost default to 0 and the date to MinValue.
 */
using System;
using System.Xml.Serialization;
using QUADETOR.Shared.ProxyData.Utility;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for FuelPurchase
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class FuelPurchase : ProxyBase
	{
		#region FIELDS

		/// <summary>
		/// Starts at 0, unlike the -1 start values EngineRecord uses for some of its decimals.
		/// </summary>
		private	decimal					_fuelAmount = 0.0M;	
		private FuelUnitEnum			_fuelUnitEnum;
		private string					_stateCode;
		private FuelClassificationEnum	_fuelClassificationEnum;
		private	DateTime				_purchaseDate = DateTime.MinValue;
		private	decimal					_fuelCost = 0.0M;
		private	string					_vendorName;
		private	string					_invoiceNumber;
		private	string					_tractorNumber;

		#endregion

		#region CONSTRUCTOR
		public FuelPurchase()
		{}
		#endregion

		#region PROPERTIES
		public decimal FuelAmount
		{
			get { return _fuelAmount; }
			set { _fuelAmount = value; }
		}

		public FuelUnitEnum FuelUnit
		{
			get { return _fuelUnitEnum; }
			set { _fuelUnitEnum = value; }
		}

		public string StateCode
		{
			get { return _stateCode; }
			set { _stateCode = value; }
		}

		public FuelClassificationEnum FuelClassification
		{
			get { return _fuelClassificationEnum; }
			set { _fuelClassificationEnum = value; }
		}

		[XmlIgnore]
		public DateTime PurchaseDate
		{
			get { return _purchaseDate; }
			set { _purchaseDate = value; }
		}

		/// <summary>
		/// Setting this string from XML replaces the DateTime returned by PurchaseDate, since both
		/// use the same field.
		/// </summary>
		[XmlElement(ElementName="PurchaseDate")]
		public string PurchaseDateXS 
		{ 
			get { return DateTimeSerializer.ToString(_purchaseDate); }
			set { _purchaseDate = DateTimeSerializer.FromString(value); } 
		}

		public decimal FuelCost
		{
			get { return _fuelCost; }
			set { _fuelCost = value; }
		}

		public string VendorName
		{
			get { return _vendorName; }
			set { _vendorName = value; }
		}

		public string InvoiceNumber
		{
			get { return _invoiceNumber; }
			set { _invoiceNumber = value; }
		}

		public string TractorNumber
		{
			get { return _tractorNumber; }
			set { _tractorNumber = value; }
		}


		#endregion
	}
}
