/*
 * Declares the contract for talking to a vehicle data-collection device: finding and opening a
 * device, reading and setting its clocks, fetching current or historical StatusRecord data,
 * reading bus diagnostics, and technician-only configuration. Every member returns an int status.
 * Results come back through out parameters, or by the method filling a StatusRecord or
 * JbusDiagRecord the caller creates and passes in. The TechnicianIF_ members form a separate group
 * for settings such as system mode, bus type, collection rate, identifiers, firmware upgrade and
 * odometer calibration.
 */
using System;

namespace QUADETOR.EOBR
{
	/// <summary>
	/// This is the interface for the EOBR data collection device.
	/// It is the key API for getting the latest snapshot of data from the EOBR or detection of
	/// any data collection errors, and for the technician settings of the device.
	/// </summary>
	public interface IEobrDevice
	{
		/// <summary>
		/// Device names come back through an out string array, and Initialize takes a single name
		/// string.
		/// </summary>
		int SearchForEOBRDevices(CommunicationsMode commsMode, string companyPassKey, out string[] deviceNameArray);
		int Initialize(string deviceName);
		int ReadClockUniversalTime(out DateTime clockTimestampUTC);
		int SetClockUniversalTime(DateTime clockTimestampUTC);
		int ReadGPSTime(out DateTime clockTimestamp);
		int ReadReferenceTimestamp(out DateTime referenceTimestamp);
        /// <summary>
        /// The caller creates the StatusRecord and passes it in rather than receiving a new one;
        /// the flag also asks for the device's reference timestamp to be reset.
        /// </summary>
        int GetCurrentData(StatusRecord statusRecord, bool resetReferenceTimestampToCurrent);
		/// <summary>
		/// Historical records can be requested either by timestamp or by record ID;
		/// GetRecordIDGivenTimestamp gives the ID for a timestamp.
		/// </summary>
		int GetHistoricalData(DateTime timestampToFetch, StatusRecord statusRecord);
		int GetHistoricalData(UInt32 recordID, StatusRecord statusRecord);
		int GetNextVehicleMotionChange(DateTime startTimestamp, StatusRecord statusRecord);
		int GetNextVehicleMotionChange(UInt32 recordID, StatusRecord statusRecord);
		int GetRecordIDGivenTimestamp(DateTime timestamp, out UInt32 rRecordID);
		/// <summary>
		/// Returns the same offset and multiplier pair that TechnicianIF_SetOdometerCalibration
		/// takes.
		/// </summary>
		int GetOdometerCalibration(out double offset, out double multiplier);
		int TestConnection();
		int GetSerialNumber(out String serialNumber);
        int GetUniqueIdentifier(out String uniqueId);
		int GetActiveJbusDiagMsg(out JbusDiagRecord[] diagRecord);
		/// <summary>
		/// Unlike GetActiveJbusDiagMsg, which hands back an array, this overload fills one
		/// caller-supplied record for a given diagnostic ID.
		/// </summary>
		int GetHistoricalJbusDiagMsg(JbusDiagRecord diagRecord, UInt32 diagID);
		int GetInfoOfDeviceConnectedOnJbus(out JbusDeviceInfo[] rDevicesOnJbus);
		int Shutdown();
		int TechnicianIF_SetSystemMode(SystemMode systemMode);
		int TechnicianIF_GetSystemMode(out SystemMode systemMode);
		int TechnicianIF_ChangeBusType(ActiveBusType newBusType);
		int TechnicianIF_GetBusType(out ActiveBusType currentBusType);
		int TechnicianIF_ReadDataCollectionRate(out UInt32 collectionRateSeconds);
		int TechnicianIF_ChangeDataCollectionRate(UInt32 collectionRateSeconds);
		int TechnicianIF_SetUniqueIdentifier(String uniqueId);
		int TechnicianIF_SetSerialNumber(String serialNumber);
		int TechnicianIF_FirmwareUpgrade(String fileName, FirmwareUpgradeType firmwareUpgradeType);
		int TechnicianIF_SetEngineOffCommsTimeoutDuration(UInt32 timeoutInMinutes);
		int TechnicianIF_GetEngineOffCommsTimeoutDuration(out UInt32 timeoutInMinutes);
		int TechnicianIF_GetEOBRRevisions(out String mainFirmwareRevision, out String USBFirmwareRevision, out String recordRevision, out String BootloaderRevision, out String EOBRDllsRevision);
		int TechnicianIF_ClearAllRecordData(String password, UInt32 clearFlags);
		int TechnicianIF_SetDebugFlags(UInt32 debugFlags);
		int TechnicianIF_SetCompanyPassKey(String companyPassKey);
		int TechnicianIF_GetCompanyPassKey(out String companyPassKey);
		int TechnicianIF_GetErrorLog(byte index, out byte errorType, out DateTime dateTime);
		/// <summary>
		/// Addresses a record by its physical storage location, and the block, page and entry
		/// numbers match the triplet StatusRecord prints as B:P:E.
		/// </summary>
		int TechnicianIF_GetRecordGivenBlockPageEntry(UInt32 blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, StatusRecord statusRecord);
		int TechnicianIF_EnableAPICallLogging(String filename);
		int TechnicianIF_DisableAPICallLogging();
		int TechnicianIF_SetOdometerCalibration(double offset, double multiplier);
		int TechnicianIF_GetNextBadBlock(int lastBadBlockIndex, out int badBlockIndex);
	}
}
