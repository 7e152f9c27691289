/*
 * Packs an array of EngineRecord objects into a byte array and back, so the records travel as one
 * binary blob inside the list's XML rather than as XML elements. There are two layouts: one writes
 * decimals in BinaryWriter's 16-byte binary form, the other writes them as invariant-culture
 * strings. Both start with the record count and the writing assembly's version string. Their
 * readers use that version's build number to decide whether the trailing fuel, brake, cruise and
 * transmission fields are present. Each setter rebuilds EngineRecords from scratch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace QUADETOR.Shared.ProxyData
{
	/// <summary>
	/// Summary description for EngineRecordList
	/// </summary>
	[Serializable]
	[XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
	public class EngineRecordList : ProxyBase
	{
		private string					_eobrSerialNumber;
		private string					_eobrTractorNumber;
		private string					_driverEmployeeId;
		#region CONSTRUCTOR

		public EngineRecordList()
		{
		}
	
		/// <summary>
		/// A null list leaves EngineRecords null. Otherwise the references are copied into a new
		/// array, and the EngineRecord objects themselves stay shared with the caller's list.
		/// </summary>
		public EngineRecordList(List<EngineRecord> list)
		{
			if(list != null)
			{
				EngineRecords = list.ToArray();
			}
		}

		#endregion

		#region PROPERTIES

		public string EobrSerialNumber
		{
			get { return _eobrSerialNumber; }
			set { _eobrSerialNumber = value; }
		}
		
		public string EobrTractorNumber
		{
			get { return _eobrTractorNumber;}
			set { _eobrTractorNumber = value; }
		}

		public string DriverEmployeeId
		{
			get { return _driverEmployeeId; }
			set { _driverEmployeeId = value; }
		}

		/// <summary>
		/// Hidden from XML, so the array reaches XML only through the two byte properties below.
		/// Both of those are public read-write properties, so XML serialization writes both, and on
		/// reading each setter replaces this array in turn.
		/// </summary>
		[XmlIgnore]
		public EngineRecord[] EngineRecords { get; set; }

		/// <summary>
		/// Layout: Int32 count, then the version string, then per record two Int32s, timestamp
		/// ticks, three decimals, GPS ticks, two decimals, four more decimals, a bool and two
		/// length-prefixed strings. The setter must read in exactly this order, or every later
		/// field is misaligned.
		/// </summary>
		public byte[] EngineRecordBytes
		{
			get
			{
				byte[] result = null;
				using (MemoryStream engineRecordStream = new MemoryStream())
				{
					using (BinaryWriter bw = new BinaryWriter(engineRecordStream))
					{
						bw.Write(EngineRecords.Length);
						// The reader parses this string with Version, and its Build component
						// decides whether the extended fields follow.
						bw.Write(Assembly.GetExecutingAssembly().GetName().Version.ToString());
						foreach (EngineRecord er in EngineRecords)
						{
							bw.Write(er.EobrOverallStatus);
							bw.Write((Int32)er.RecordType);
							// Only Ticks are written, so DateTimeKind is lost; the setter rebuilds
							// every timestamp as Utc.
							bw.Write(er.EobrTimestamp.Ticks);
							bw.Write(er.Speedometer);
							bw.Write(er.Odometer);
							bw.Write(er.Tachometer);
							bw.Write(er.GpsTimestamp.Ticks);
							bw.Write(er.GpsLatitude);
							bw.Write(er.GpsLongitude);
							bw.Write(er.FuelEconomyAverage);
							bw.Write(er.FuelEconomyInstant);
							bw.Write(er.FuelUseTotal);
							bw.Write(er.BrakePressure);
							bw.Write(er.CruiseControlSet);
							// Null is written as an empty string, so a null transmission value
							// comes back as "" after a round trip.
							bw.Write(er.TransmissionSelected != null ? er.TransmissionSelected : String.Empty);
							bw.Write(er.TransmissionAttained != null ? er.TransmissionAttained : String.Empty);
						}
					}
					result = engineRecordStream.ToArray();
				}
				return result;
			}
			set
			{
				List<EngineRecord> engineRecords = new List<EngineRecord>();
				using (MemoryStream engineRecordStream = new MemoryStream(value))
				{
					using (BinaryReader br = new BinaryReader(engineRecordStream))
					{
						Int32 lenRecords = br.ReadInt32();
						// The version comes from the payload, not from the reading assembly. A
						// payload with build 3176 or lower is read only up to GpsLongitude for
						// each record, and the remaining fields keep their constructor defaults.
						Version version = new Version(br.ReadString());
						for (int i=0;i<lenRecords;i++)
						{
							EngineRecord r = new EngineRecord();
							// The record is added before its fields are read. If the stream ends
							// early, BinaryReader throws EndOfStreamException and the setter exits
							// before EngineRecords is assigned, so the previous array stays in
							// place.
							engineRecords.Add(r);
							r.EobrOverallStatus = br.ReadInt32();
							r.RecordType = (EngineRecordTypeEnum)br.ReadInt32();
							Int64 ticks = br.ReadInt64();
							r.EobrTimestamp = new DateTime(ticks, DateTimeKind.Utc);
							r.Speedometer = br.ReadDecimal();
							r.Odometer = br.ReadDecimal();
							r.Tachometer = br.ReadDecimal();
							ticks = br.ReadInt64();
							r.GpsTimestamp = new DateTime(ticks, DateTimeKind.Utc);
							r.GpsLatitude = br.ReadDecimal();
							r.GpsLongitude = br.ReadDecimal();

							// The comparison is strictly greater, so a build of exactly 3176 is
							// treated as lacking the extended fields.
							if (version.Build > 3176)
							{
								r.FuelEconomyAverage = br.ReadDecimal();
								r.FuelEconomyInstant = br.ReadDecimal();
								r.FuelUseTotal = br.ReadDecimal();
								r.BrakePressure = br.ReadDecimal();
								r.CruiseControlSet = br.ReadBoolean();
								r.TransmissionSelected = br.ReadString();
								r.TransmissionAttained = br.ReadString();
							}
						}
					}
				}
				EngineRecords = engineRecords.ToArray();
			}
		}


		/// <summary>
		/// Same header and field order as EngineRecordBytes, but each decimal is a length-prefixed
		/// string instead of 16 binary bytes. The two byte arrays are therefore not
		/// interchangeable: passing one to the other's setter misreads every field after the first
		/// timestamp.
		/// </summary>
		public byte[] EngineRecordBytesAndroid
		{
			get
			{
				byte[] result = null;
				using (MemoryStream engineRecordStream = new MemoryStream())
				{
					using (BinaryWriter bw = new BinaryWriter(engineRecordStream))
					{
						bw.Write(EngineRecords.Length);
						bw.Write(Assembly.GetExecutingAssembly().GetName().Version.ToString());

						foreach (EngineRecord er in EngineRecords)
						{
							bw.Write(er.EobrOverallStatus);
							bw.Write((Int32)er.RecordType);
							bw.Write(er.EobrTimestamp.Ticks);
							// decimal.ToString and decimal.Parse use the invariant culture, so
							// the decimal separator is always a period whatever the machine's
							// culture. For example, 12.5 is always written as "12.5".
							bw.Write(er.Speedometer.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.Odometer.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.Tachometer.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.GpsTimestamp.Ticks);
							bw.Write(er.GpsLatitude.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.GpsLongitude.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.FuelEconomyAverage.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.FuelEconomyInstant.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.FuelUseTotal.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.BrakePressure.ToString(CultureInfo.InvariantCulture));
							bw.Write(er.CruiseControlSet);
							bw.Write(er.TransmissionSelected != null ? er.TransmissionSelected : String.Empty);
							bw.Write(er.TransmissionAttained != null ? er.TransmissionAttained : String.Empty);
						}
					}
					result = engineRecordStream.ToArray();
				}
				return result;
			}
			set
			{
				List<EngineRecord> engineRecords = new List<EngineRecord>();
				using (MemoryStream engineRecordStream = new MemoryStream(value))
				{
					using (BinaryReader br = new BinaryReader(engineRecordStream))
					{
						Int32 lenRecords = br.ReadInt32();
						Version version = new Version(br.ReadString());

						for (int i = 0; i < lenRecords; i++)
						{
							EngineRecord r = new EngineRecord();
							engineRecords.Add(r);
							r.EobrOverallStatus = br.ReadInt32();
							r.RecordType = (EngineRecordTypeEnum)br.ReadInt32();

							Int64 ticks = br.ReadInt64();
							r.EobrTimestamp = new DateTime(ticks, DateTimeKind.Utc);
							// decimal.Parse throws FormatException on text that isn't a number in
							// invariant form, which aborts the whole setter before EngineRecords
							// changes.
							r.Speedometer = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
							r.Odometer = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
							r.Tachometer = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
							ticks = br.ReadInt64();
							r.GpsTimestamp = new DateTime(ticks, DateTimeKind.Utc);
							r.GpsLatitude = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
							r.GpsLongitude = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);

							// Same build rule as the binary reader: the extended fields are parsed
							// only when the payload's build is above 3176.
							if (version.Build > 3176)
							{
								r.FuelEconomyAverage = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
								r.FuelEconomyInstant = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
								r.FuelUseTotal = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
								r.BrakePressure = decimal.Parse(br.ReadString(), CultureInfo.InvariantCulture);
								r.CruiseControlSet = br.ReadBoolean();
								r.TransmissionSelected = br.ReadString();
								r.TransmissionAttained = br.ReadString();
							}
						}
					}
				}
				EngineRecords = engineRecords.ToArray();
			}
		}
		#endregion
	}
}
