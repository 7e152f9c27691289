/*
 * Holds one diagnostic fault reported on the vehicle bus: an ID, first-seen and latest UTC
 * timestamps, bus type, error parameter, failure mode code, occurrence count and lamp status. The
 * properties only store and return values, with no checks or conversion.
 */
using System;


namespace QUADETOR.EOBR
{
	/// <summary>
	/// Container for a jBus Diagnostic record that was sampled from a vehicle on J1708 / J1939.
	/// </summary>

	public class JbusDiagRecord
	{
		#region Private Variables
		private UInt32 _jbusDiagnosticID = 0;
		/// <summary>
		/// Both timestamps start at DateTime.MinValue, the same "not set" marker StatusRecord uses,
		/// so a record that was never filled can be recognised by checking for it.
		/// </summary>
		private DateTime _timestampUtcInitial = DateTime.MinValue;
		private DateTime _timestampUtcCurrent = DateTime.MinValue;
		/// <summary>
		/// Bus type is kept as a raw byte, not ActiveBusType; 0 lines up with Unknown.
		/// </summary>
		private byte _activeBusType = 0;
		private UInt32 _diagErrorParam = 0;
		private byte _fmi = 0;
		/// <summary>
		/// A byte, so the count can only hold 0 to 255.
		/// </summary>
		private byte _occurenceCount = 0;
		private UInt32 _lampStatus = 0;
		#endregion

		#region Accessors
		public UInt32 JbusDiagnosticID 
		{
			get { return this._jbusDiagnosticID; }
			set { this._jbusDiagnosticID = value; }
		}

		public DateTime TimeStampUtcInitial
		{
			get { return this._timestampUtcInitial; }
			set { this._timestampUtcInitial = value; }
		}

		public DateTime TimeStampUtcCurrent
		{
			get { return this._timestampUtcCurrent; }
			set { this._timestampUtcCurrent = value; }
		}

		public byte CurrentActiveBusType
		{
			get { return this._activeBusType; }
			set { this._activeBusType = value; }
		}

		public UInt32 DiagErrorParam
		{
			get { return this._diagErrorParam; }
			set { this._diagErrorParam = value; }
		}

		public byte Fmi
		{
			get { return this._fmi; }
			set { this._fmi = value; }
		}

		public byte OccurenceCount
		{
			get { return this._occurenceCount; }
			set { this._occurenceCount = value; }
		}

		public UInt32 LampStatus
		{
			get { return this._lampStatus; }
			set { this._lampStatus = value; }
		}
		#endregion

		
	}
}
