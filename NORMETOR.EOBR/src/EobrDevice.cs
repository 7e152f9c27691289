/*
 * Wraps an on-board recorder reached over USB or Bluetooth behind int-returning interface calls,
 * each of which picks one of four native DLL entry points by the stored connection mode and by
 * whether the process runs on Windows CE. SearchForEOBRDevices must run first, because it stores
 * the mode in static state that every later call reads; until then nearly every device call ends
 * as a general error. Native results arrive as raw structs or StringBuilder buffers and are
 * converted into the interface's record types, with timestamps turned into UTC DateTime values and
 * DLL codes mapped to interface return codes. In Bluetooth mode, two static timers poll the link
 * every five seconds and delete the stored Bluetooth address if no Bluetooth Initialize follows a
 * search within fifteen seconds, and device calls made in Bluetooth mode pause the poll around
 * their native call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Threading;

namespace NORMETOR.EOBR
{
	/// <summary>
	/// Implements IEobrDevice. The connection mode, flags, timers, result arrays and log writer are
	/// all static, so every instance shares one device session, and the timer callbacks can be
	/// bound to a separate static instance and still see the same state.
	/// </summary>
	public class EobrDevice : QUADETOR.EOBR.IEobrDevice
	{
        /// <summary>
        /// Date and time exchanged with the native DLLs as six consecutive 16-bit fields in
        /// declaration order, so the field order must match the native layout. Converting code
        /// checks for a year above 0, a month from 1 to 12 and a day from 1 to 31 before it builds
        /// a DateTime, and it passes hour, minute and second through unchecked.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct EOBRTIMESTAMP
        {
            public ushort year;	
            public ushort month;
            public ushort day;
            public ushort hour;
            public ushort minute;
            public ushort second;
            /// <summary>
            /// Callers fill this struct from DateTime components cast to ushort. The DateTime's
            /// Kind plays no part, so local or UTC field values are stored exactly as they are.
            /// </summary>
            public EOBRTIMESTAMP(ushort year, ushort month, ushort day, ushort hour, ushort minute, ushort second)
            {
                this.year = year;
                this.month = month;
                this.day = day;
                this.hour = hour;
                this.minute = minute;
                this.second = second;
            }
    	};

        /// <summary>
        /// One status record, filled in place through ref by the native current, historical,
        /// motion-change and block/page calls. Sequential layout with default packing puts
        /// alignment padding between the mixed byte, uint, float and nested fields. The field order
        /// and types must therefore stay exactly as the native side writes them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct EOBR_DATA
        {
            public uint recordID;
            public EOBRTIMESTAMP timestamp;
            /// <summary>
            /// CopyEobrDataToStatusRecord reads any nonzero value here as engine on.
            /// </summary>
            public byte engineUseIndicator;
            public uint overallStatus;
            public byte activeBusType;
            public ODOMETER odometer;
            public SPEEDOMETER speedometer;
            public float instFuelEconomy;
            public float avgFuelEconomy;
            /// <summary>
            /// Only 0 and 1 are carried into the status record as enum values. Any other byte
            /// becomes the Null member.
            /// </summary>
            public byte cruiseControlStatus;
            public TRANSMISSION_RANGE transmissionRangeSelected;
            public TRANSMISSION_RANGE transmissionRangeAttained;
            public float totalFuelUsed;
            public float brakePressure;
            public GPS_POSITION gpsPosition;
            /// <summary>
            /// Copied to DiagnosticData_dwAddress through an unchecked cast to int, so values of
            /// 0x80000000 and above come out negative.
            /// </summary>
            public uint diagnosticData_dwAddress;
            public byte diagnosticData_bReserved;
            public byte diagnosticData_bReserved1;
        };

        /// <summary>
        /// GPS fix nested inside EOBR_DATA. The single-byte indicators are copied into char fields
        /// of the status record, one byte per character. Under default packing each double is
        /// aligned to eight bytes, which leaves padding after the byte fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct GPS_POSITION
        {
            public EOBRTIMESTAMP gpsTimestamp;
            public double latitude;
            public byte northSouthInd;
            public double longitude;
            public byte eastWestInd;
            public byte posFixIndicator;
        };

        /// <summary>
        /// No StructLayout attribute is given, but C# structs default to sequential layout, so the
        /// two bytes still sit side by side inside EOBR_DATA. They are passed unchanged, first then
        /// second, into the TransmissionRange constructor.
        /// </summary>
        public struct TRANSMISSION_RANGE
        {
            public byte firstChar;
            public byte secondChar;
        };

        /// <summary>
        /// totalTripDistance becomes the status record's OdometerReading and tachometer becomes its
        /// Tachometer, both cast to decimal.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ODOMETER
        {
            public float tachometer;
            public float totalTripDistance;
        };

        /// <summary>
        /// Its single float is copied to SpeedometerReading as a decimal.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SPEEDOMETER
        {
            public float speed;
        };

        /// <summary>
        /// One diagnostic entry as filled by the GetJbusDiagDataDiagID entry point.
        /// CopyDiagDataToJbusDiagRecord turns its two timestamps into UTC DateTimes and widens
        /// lampStatus to uint. Sequential layout with default packing applies, so padding precedes
        /// the uint that follows activeBusType.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct JBUS_DIAG_DATA
        {
            public uint diagID;
            public EOBRTIMESTAMP timestampInitial;
            public EOBRTIMESTAMP timestampCurrent;
            public byte activeBusType;
            public uint diagErrorParam;
            public byte fmi;
            public byte occurrenceCount;
            public ushort lampStatus;
        }

		#region External DLLs

		/// <summary>
		/// Delete the stored Bluetooth address, first through the Windows CE DLL and then through
		/// its desktop twin. The USB search, the initialize-timeout callback and a Bluetooth
		/// Shutdown call these and discard the result.
		/// </summary>
		[DllImport("BluetoothDevEmb.dll", EntryPoint = "DeleteBtAddress", SetLastError = true)]
		static extern int DeleteBtAddressPPC();

		[DllImport("BluetoothDev.dll", EntryPoint = "DeleteBtAddress", SetLastError = true)]
		static extern int DeleteBtAddressWin32();

		/// <summary>
		/// Open the named USB device; the name buffer is marshaled as UTF-16. Initialize passes a
		/// StringBuilder built from the chosen name, and the desktop and Windows CE entry points
		/// share one signature.
		/// </summary>
		[DllImport("EobrUsb.dll", EntryPoint = "OpenDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int OpenDeviceWin32(StringBuilder chosenDevName);

		[DllImport("EobrUsbEmb.dll", EntryPoint = "OpenDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int OpenDevicePPC(StringBuilder chosenDevName);

		/// <summary>
		/// Bluetooth counterparts of OpenDevice. Initialize uses them when the stored mode is
		/// Bluetooth.
		/// </summary>
		[DllImport("BluetoothDevEmb.dll", EntryPoint = "OpenDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int OpenDeviceBluetoothPPC(StringBuilder chosenDevName);

		[DllImport("BluetoothDev.dll", EntryPoint = "OpenDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int OpenDeviceBluetoothWin32(StringBuilder chosenDevName);

		/// <summary>
		/// Desktop USB discovery. It returns a plain int, which the caller casts to DllErrorCode
		/// before mapping.
		/// </summary>
		[DllImport("EobrUsb.dll", EntryPoint = "SearchEOBRDevices", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int SearchEOBRDevicesWin32(string passkey);

		/// <summary>
		/// Imported under a managed name that differs from its entry point. The desktop search loop
		/// calls it for indices 1 through 15 and keeps the non-blank names it returns.
		/// </summary>
		[DllImport("EobrUsb.dll", EntryPoint = "GetUniqIdContentCS", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int GetUSBDeviceNameWin32(int devNum, StringBuilder devName);

		[DllImport("EobrUsb.dll", EntryPoint = "GetEOBRQuantity", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern int GetEOBRQuantityWin32();

		/// <summary>
		/// The Windows CE USB search takes the name buffer directly and so fills at most one device
		/// name. Its result is typed as DllErrorCode, unlike the desktop version.
		/// </summary>
		[DllImport("EobrUsbEmb.dll", EntryPoint = "SearchEOBRDevices", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern DllErrorCode SearchEOBRDevicesPPC(StringBuilder devName, string passkey);

		/// <summary>
		/// Bluetooth discovery using the company passkey. The names found are read afterwards, one
		/// index at a time, through GetDeviceName.
		/// </summary>
		[DllImport("BluetoothDev.dll", EntryPoint = "SearchBTDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern DllErrorCode SearchBTDeviceWin32(string passkey);

		[DllImport("BluetoothDevEmb.dll", EntryPoint = "SearchBTDevice", CharSet = CharSet.Unicode, SetLastError = true)]
		static extern DllErrorCode SearchBTDevicePPC(string passkey);

		/// <summary>
		/// No CharSet is given, so the name buffer uses the DllImport default ANSI marshaling
		/// rather than the Unicode used by the USB name calls. The function returns nothing, so an
		/// absent device shows only as an empty buffer.
		/// </summary>
		[DllImport("BluetoothDevEmb.dll", EntryPoint = "GetDeviceName", SetLastError = true)] 
		static extern void GetBTDeviceNamePPC(int devNum, StringBuilder devName);

		[DllImport("BluetoothDev.dll", EntryPoint = "GetDeviceName", SetLastError = true)] 
		static extern void GetBTDeviceNameWin32(int devNum, StringBuilder devName);

        /// <summary>
        /// Read the recorder clock into a caller-owned EOBRTIMESTAMP passed by reference. The four
        /// variants cover the USB and Bluetooth DLLs on desktop and on Windows CE, the pattern
        /// every later group repeats.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetClock", SetLastError = true)]
        static extern int GetClockWin32(ref EOBRTIMESTAMP currentClock);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetClock", SetLastError = true)]
        static extern int GetClockPPC(ref EOBRTIMESTAMP currentClock);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetClock", SetLastError = true)]
        static extern int BTGetClockWin32(ref EOBRTIMESTAMP currentClock);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetClock", SetLastError = true)]
        static extern int BTGetClockPPC(ref EOBRTIMESTAMP currentClock);

        /// <summary>
        /// Set the recorder clock. The timestamp struct is passed by value, so the native side
        /// receives a copy.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetClock", SetLastError = true)]
        static extern int SetClockWin32(EOBRTIMESTAMP newClock);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetClock", SetLastError = true)]
        static extern int SetClockPPC(EOBRTIMESTAMP newClock);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetClock", SetLastError = true)]
        static extern int BTSetClockWin32(EOBRTIMESTAMP newClock);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetClock", SetLastError = true)]
        static extern int BTSetClockPPC(EOBRTIMESTAMP newClock);

        /// <summary>
        /// Historical record lookup by timestamp. These share a managed name with the record-ID
        /// overloads below and differ only in the type of the first parameter, EOBRTIMESTAMP or
        /// uint, which is what selects the entry point.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetHistoricalDataTimestamp", SetLastError = true)]
        static extern int GetHistoricalDataWin32(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetHistoricalDataTimestamp", SetLastError = true)]
        static extern int GetHistoricalDataPPC(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetHistoricalDataTimestamp", SetLastError = true)]
        static extern int BTGetHistoricalDataWin32(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetHistoricalDataTimestamp", SetLastError = true)]
        static extern int BTGetHistoricalDataPPC(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        /// <summary>
        /// Historical record lookup by record ID. This overload is the one chosen when the first
        /// argument is a uint.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetHistoricalDataRecordID", SetLastError = true)]
        static extern int GetHistoricalDataWin32(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetHistoricalDataRecordID", SetLastError = true)]
        static extern int GetHistoricalDataPPC(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetHistoricalDataRecordID", SetLastError = true)]
        static extern int BTGetHistoricalDataWin32(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetHistoricalDataRecordID", SetLastError = true)]
        static extern int BTGetHistoricalDataPPC(uint recordID, ref EOBR_DATA dataBuf);

        /// <summary>
        /// Search for the next record where vehicle motion changes, starting from a timestamp.
        /// These are overloaded by parameter type in the same way as the historical lookups.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetNextVehicleMotionChangeTimestamp", SetLastError = true)]
        static extern int GetNextVehicleMotionChangeWin32(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetNextVehicleMotionChangeTimestamp", SetLastError = true)]
        static extern int GetNextVehicleMotionChangePPC(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetNextVehicleMotionChangeTimestamp", SetLastError = true)]
        static extern int BTGetNextVehicleMotionChangeWin32(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetNextVehicleMotionChangeTimestamp", SetLastError = true)]
        static extern int BTGetNextVehicleMotionChangePPC(EOBRTIMESTAMP timestamp, ref EOBR_DATA dataBuf);

        /// <summary>
        /// The same motion-change search, starting from a record ID.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetNextVehicleMotionChangeRecordID", SetLastError = true)]
        static extern int GetNextVehicleMotionChangeWin32(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetNextVehicleMotionChangeRecordID", SetLastError = true)]
        static extern int GetNextVehicleMotionChangePPC(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetNextVehicleMotionChangeRecordID", SetLastError = true)]
        static extern int BTGetNextVehicleMotionChangeWin32(uint recordID, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetNextVehicleMotionChangeRecordID", SetLastError = true)]
        static extern int BTGetNextVehicleMotionChangePPC(uint recordID, ref EOBR_DATA dataBuf);

        /// <summary>
        /// Latest status record. The bool is marshaled with the default four-byte Win32 BOOL
        /// representation.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetCurrentData", SetLastError = true)]
        static extern int GetCurrentDataWin32(ref EOBR_DATA dataBuf, bool resetReferenceTimestampToCurrent);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetCurrentData", SetLastError = true)]
        static extern int GetCurrentDataPPC(ref EOBR_DATA dataBuf, bool resetReferenceTimestampToCurrent);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetCurrentData", SetLastError = true)]
        static extern int BTGetCurrentDataWin32(ref EOBR_DATA dataBuf, bool resetReferenceTimestampToCurrent);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetCurrentData", SetLastError = true)]
        static extern int BTGetCurrentDataPPC(ref EOBR_DATA dataBuf, bool resetReferenceTimestampToCurrent);

        /// <summary>
        /// Count of active J-Bus diagnostic IDs, written into a byte, so the count cannot exceed
        /// 255. GetActiveJbusDiagMsg walks the indices below it.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetNumOfActiveJbusDiagId", SetLastError = true)]
        static extern int GetNumOfActiveJbusDiagIdWin32(ref byte numOfActiveDiagID);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetNumOfActiveJbusDiagId", SetLastError = true)]
        static extern int GetNumOfActiveJbusDiagIdPPC(ref byte numOfActiveDiagID);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetNumOfActiveJbusDiagId", SetLastError = true)]
        static extern int BTGetNumOfActiveJbusDiagIdWin32(ref byte numOfActiveDiagID);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetNumOfActiveJbusDiagId", SetLastError = true)]
        static extern int BTGetNumOfActiveJbusDiagIdPPC(ref byte numOfActiveDiagID);

        /// <summary>
        /// Diagnostic ID at one position of the active list. This sits between the count query and
        /// the per-ID data fetch.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetActiveJbusDiagnosticIDByIndex", SetLastError = true)]
        static extern int GetActiveJbusDiagIDbyIndexWin32(byte index, ref uint activeDiagID);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetActiveJbusDiagnosticIDByIndex", SetLastError = true)]
        static extern int GetActiveJbusDiagIDbyIndexPPC(byte index, ref uint activeDiagID);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetActiveJbusDiagnosticIDByIndex", SetLastError = true)]
        static extern int BTGetActiveJbusDiagIDbyIndexWin32(byte index, ref uint activeDiagID);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetActiveJbusDiagnosticIDByIndex", SetLastError = true)]
        static extern int BTGetActiveJbusDiagIDbyIndexPPC(byte index, ref uint activeDiagID);

        /// <summary>
        /// Full diagnostic entry for one ID. It is used for each active ID and for the single-ID
        /// historical query.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetJbusDiagDataDiagID", SetLastError = true)]
        static extern int GetHistoricalJbusDiagDataWin32(uint diagID, ref JBUS_DIAG_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetJbusDiagDataDiagID", SetLastError = true)]
        static extern int GetHistoricalJbusDiagDataPPC(uint diagID, ref JBUS_DIAG_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetJbusDiagDataDiagID", SetLastError = true)]
        static extern int BTGetHistoricalJbusDiagDataWin32(uint diagID, ref JBUS_DIAG_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetJbusDiagDataDiagID", SetLastError = true)]
        static extern int BTGetHistoricalJbusDiagDataPPC(uint diagID, ref JBUS_DIAG_DATA dataBuf);

        /// <summary>
        /// Number of devices on the J-Bus, written into a byte.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetNumOfDevicesOnJbus", SetLastError = true)]
        static extern int GetNumOfDevicesOnJbusWin32(ref byte numOfJbusDevices);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetNumOfDevicesOnJbus", SetLastError = true)]
        static extern int GetNumOfDevicesOnJbusPPC(ref byte numOfJbusDevices);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetNumOfDevicesOnJbus", SetLastError = true)]
        static extern int BTGetNumOfDevicesOnJbusWin32(ref byte numOfJbusDevices);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetNumOfDevicesOnJbus", SetLastError = true)]
        static extern int BTGetNumOfDevicesOnJbusPPC(ref byte numOfJbusDevices);

        /// <summary>
        /// Details of one J-Bus device. Make, model and serial number are written into caller
        /// buffers whose capacities come from ARRAY_SIZE_MAKE, ARRAY_SIZE_MODEL and
        /// ARRAY_SIZE_SERIAL_NUM.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetJbusDeviceInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetJbusDeviceInfoWin32(byte index, ref byte busType, StringBuilder make, StringBuilder model, StringBuilder serialNum, ref ushort sourceDevice);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetJbusDeviceInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int GetJbusDeviceInfoPPC(byte index, ref byte busType, StringBuilder make, StringBuilder model, StringBuilder serialNum, ref ushort sourceDevice);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetJbusDeviceInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int BTGetJbusDeviceInfoWin32(byte index, ref byte busType, StringBuilder make, StringBuilder model, StringBuilder serialNum, ref ushort sourceDevice);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetJbusDeviceInfo", CharSet = CharSet.Unicode, SetLastError = true)]
        static extern int BTGetJbusDeviceInfoPPC(byte index, ref byte busType, StringBuilder make, StringBuilder model, StringBuilder serialNum, ref ushort sourceDevice);

        /// <summary>
        /// Switch the active bus. The managed enum is cast to int before the call.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "ChangeBusType", SetLastError = true)]
        static extern int ChangeBusTypeWin32(int newBusType);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "ChangeBusType", SetLastError = true)]
        static extern int ChangeBusTypePPC(int newBusType);

        [DllImport("BluetoothDev.dll", EntryPoint = "ChangeBusType", SetLastError = true)]
        static extern int BTChangeBusTypeWin32(int newBusType);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "ChangeBusType", SetLastError = true)]
        static extern int BTChangeBusTypePPC(int newBusType);

        /// <summary>
        /// Read the active bus as an out int. The caller casts it back to ActiveBusType.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetBusType", SetLastError = true)]
        static extern int GetBusTypeWin32(out int currentBusType);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetBusType", SetLastError = true)]
        static extern int GetBusTypePPC(out int currentBusType);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetBusType", SetLastError = true)]
        static extern int BTGetBusTypeWin32(out int currentBusType);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetBusType", SetLastError = true)]
        static extern int BTGetBusTypePPC(out int currentBusType);

        /// <summary>
        /// Set the data collection rate. The value is passed through unscaled.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "ChangeDataRate", SetLastError = true)]
        static extern int ChangeDataRateWin32(uint newDataRate);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "ChangeDataRate", SetLastError = true)]
        static extern int ChangeDataRatePPC(uint newDataRate);

        [DllImport("BluetoothDev.dll", EntryPoint = "ChangeDataRate", SetLastError = true)]
        static extern int BTChangeDataRateWin32(uint newDataRate);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "ChangeDataRate", SetLastError = true)]
        static extern int BTChangeDataRatePPC(uint newDataRate);

        /// <summary>
        /// Liveness check with no arguments. TestConnection uses it, and so, through
        /// TestConnection, does the Bluetooth poll timer.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "PingDevice", SetLastError = true)]
        static extern int PingDeviceWin32();

        [DllImport("EobrUsbEmb.dll", EntryPoint = "PingDevice", SetLastError = true)]
        static extern int PingDevicePPC();

        [DllImport("BluetoothDev.dll", EntryPoint = "PingDevice", SetLastError = true)]
        static extern int BTPingDeviceWin32();

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "PingDevice", SetLastError = true)]
        static extern int BTPingDevicePPC();

        /// <summary>
        /// Close the USB or Bluetooth link. Before searching, the search closes the transport it is
        /// switching away from.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "CloseDevice", SetLastError = true)]
        static extern int CloseDeviceWin32();

        [DllImport("EobrUsbEmb.dll", EntryPoint = "CloseDevice", SetLastError = true)]
        static extern int CloseDevicePPC();

        [DllImport("BluetoothDev.dll", EntryPoint = "CloseDevice", SetLastError = true)]
        static extern int BTCloseDeviceWin32();

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "CloseDevice", SetLastError = true)]
        static extern int BTCloseDevicePPC();

        /// <summary>
        /// Firmware upgrade from a binary file path passed as UTF-16. The upgrade-type enum is
        /// passed as its underlying integer.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "FirmwareUpgrade", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int FirmwareUpgradeWin32(
            string sBinaryFileName,
            QUADETOR.EOBR.FirmwareUpgradeType firmwareUpgradeType);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "FirmwareUpgrade", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int FirmwareUpgradePPC(
            string sBinaryFileName,
            QUADETOR.EOBR.FirmwareUpgradeType firmwareUpgradeType);

        [DllImport("BluetoothDev.dll", EntryPoint = "FirmwareUpgrade", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTFirmwareUpgradeWin32(
            string sBinaryFileName,
            QUADETOR.EOBR.FirmwareUpgradeType firmwareUpgradeType);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "FirmwareUpgrade", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTFirmwareUpgradePPC(
            string sBinaryFileName,
            QUADETOR.EOBR.FirmwareUpgradeType firmwareUpgradeType);

        /// <summary>
        /// Read the serial number into a buffer whose capacity is m_SerialNumSize.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetSerialNo", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetSerialNoWin32(StringBuilder sSerialNum);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetSerialNo", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetSerialNoPPC(StringBuilder sSerialNum);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetSerialNo", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetSerialNoWin32(StringBuilder sSerialNum);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetSerialNo", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetSerialNoPPC(StringBuilder sSerialNum);

        [DllImport("EobrUsb.dll", EntryPoint = "SetSerialNum", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetSerialNumWin32(string sSerialNum);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetSerialNum", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetSerialNumPPC(string sSerialNum);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetSerialNum", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetSerialNumWin32(string sSerialNum);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetSerialNum", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetSerialNumPPC(string sSerialNum);

        /// <summary>
        /// Read the unique identifier into a buffer whose capacity is m_UniqueIdSize. The write
        /// counterparts follow below.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetUniqIdWin32(StringBuilder UniqId);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetUniqIdPPC(StringBuilder UniqId);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetUniqIdWin32(StringBuilder UniqId);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetUniqIdPPC(StringBuilder UniqId);

        [DllImport("EobrUsb.dll", EntryPoint = "SetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetUniqIdWin32(string UniqId);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetUniqIdPPC(string UniqId);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetUniqIdWin32(string UniqId);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetUniqueIdentifier", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetUniqIdPPC(string UniqId);

        /// <summary>
        /// Read the company passkey into a buffer whose capacity is m_passKeySize.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetPasskeyWin32(StringBuilder companyPasskey);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetPasskeyPPC(StringBuilder companyPasskey);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetPasskeyWin32(StringBuilder companyPasskey);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetPasskeyPPC(StringBuilder companyPasskey);

        /// <summary>
        /// Write the company passkey as a UTF-16 string.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetPasskeyWin32(string companyPasskey);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetPasskeyPPC(string companyPasskey);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetPasskeyWin32(string companyPasskey);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetCompanyPasskey", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetPasskeyPPC(string companyPasskey);

        /// <summary>
        /// Read the GPS clock into a timestamp struct passed by reference.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetGpsClock", SetLastError = true)]
        static extern int GetGpsClockWin32(ref EOBRTIMESTAMP timeStamp);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetGpsClock", SetLastError = true)]
        static extern int GetGpsClockPPC(ref EOBRTIMESTAMP timeStamp);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetGpsClock", SetLastError = true)]
        static extern int BTGetGpsClockWin32(ref EOBRTIMESTAMP timeStamp);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetGpsClock", SetLastError = true)]
        static extern int BTGetGpsClockPPC(ref EOBRTIMESTAMP timeStamp);

        /// <summary>
        /// Read the reference timestamp. GetCurrentData's resetReferenceTimestampToCurrent flag is
        /// passed to the same DLLs.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetReferenceTimestamp", SetLastError = true)]
        static extern int GetReferenceTimestampWin32(ref EOBRTIMESTAMP timestamp);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetReferenceTimestamp", SetLastError = true)]
        static extern int GetReferenceTimestampPPC(ref EOBRTIMESTAMP timestamp);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetReferenceTimestamp", SetLastError = true)]
        static extern int BTGetReferenceTimestampWin32(ref EOBRTIMESTAMP timestamp);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetReferenceTimestamp", SetLastError = true)]
        static extern int BTGetReferenceTimestampPPC(ref EOBRTIMESTAMP timestamp);

        /// <summary>
        /// Set the engine-off communications timeout in minutes.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int SetEngineOffCommsTimeoutDurationWin32(uint timeoutInMinutes);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int SetEngineOffCommsTimeoutDurationPPC(uint timeoutInMinutes);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int BTSetEngineOffCommsTimeoutDurationWin32(uint timeoutInMinutes);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int BTSetEngineOffCommsTimeoutDurationPPC(uint timeoutInMinutes);

        /// <summary>
        /// Read the same timeout as an out uint.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int GetEngineOffCommsTimeoutDurationWin32(out uint timeoutInMinutes);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int GetEngineOffCommsTimeoutDurationPPC(out uint timeoutInMinutes);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int BTGetEngineOffCommsTimeoutDurationWin32(out uint timeoutInMinutes);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetEngineOffCommsTimeoutDuration", SetLastError = true)]
        static extern int BTGetEngineOffCommsTimeoutDurationPPC(out uint timeoutInMinutes);

        /// <summary>
        /// Set the system mode, passed as the enum's underlying integer.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetSystemMode", SetLastError = true)]
        static extern int SetSystemModeWin32(QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetSystemMode", SetLastError = true)]
        static extern int SetSystemModePPC(QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetSystemMode", SetLastError = true)]
        static extern int BTSetSystemModeWin32(QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetSystemMode", SetLastError = true)]
        static extern int BTSetSystemModePPC(QUADETOR.EOBR.SystemMode sysMode);

        /// <summary>
        /// Read the system mode straight into the managed enum through an out parameter. Whatever
        /// integer the native side writes becomes the enum value without any check.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetSystemMode", SetLastError = true)]
        static extern int GetSystemModeWin32(out QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetSystemMode", SetLastError = true)]
        static extern int GetSystemModePPC(out QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetSystemMode", SetLastError = true)]
        static extern int BTGetSystemModeWin32(out QUADETOR.EOBR.SystemMode sysMode);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetSystemMode", SetLastError = true)]
        static extern int BTGetSystemModePPC(out QUADETOR.EOBR.SystemMode sysMode);

        /// <summary>
        /// Map a timestamp to a record ID through an out uint.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetRecordIDGivenTimestamp", SetLastError = true)]
        static extern int GetRecordIDGivenTimestampWin32(EOBRTIMESTAMP timestamp, out uint rRecordID);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetRecordIDGivenTimestamp", SetLastError = true)]
        static extern int GetRecordIDGivenTimestampPPC(EOBRTIMESTAMP timestamp, out uint rRecordID);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetRecordIDGivenTimestamp", SetLastError = true)]
        static extern int BTGetRecordIDGivenTimestampWin32(EOBRTIMESTAMP timestamp, out uint rRecordID);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetRecordIDGivenTimestamp", SetLastError = true)]
        static extern int BTGetRecordIDGivenTimestampPPC(EOBRTIMESTAMP timestamp, out uint rRecordID);

        /// <summary>
        /// Read the data collection rate as an out uint.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "ReadDataCollectionRate", SetLastError = true)]
        static extern int ReadDataCollectionRateWin32(out uint rDataRate);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "ReadDataCollectionRate", SetLastError = true)]
        static extern int ReadDataCollectionRatePPC(out uint rDataRate);

        [DllImport("BluetoothDev.dll", EntryPoint = "ReadDataCollectionRate", SetLastError = true)]
        static extern int BTReadDataCollectionRateWin32(out uint rDataRate);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "ReadDataCollectionRate", SetLastError = true)]
        static extern int BTReadDataCollectionRatePPC(out uint rDataRate);

        /// <summary>
        /// Read five revision strings, each into its own UTF-16 buffer of m_revisionIdSize
        /// characters.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetEOBRRevisions", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetEOBRRevisionsWin32(
            StringBuilder rMainFirmwareRevision,
            StringBuilder rUSBFirmwareRevision,
            StringBuilder rRecordRevision,
            StringBuilder rBootloaderRevision,
            StringBuilder rEOBRDllsRevision);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetEOBRRevisions", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetEOBRRevisionsPPC(
            StringBuilder rMainFirmwareRevision,
            StringBuilder rUSBFirmwareRevision,
            StringBuilder rRecordRevision,
            StringBuilder rBootloaderRevision,
            StringBuilder rEOBRDllsRevision);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetEOBRRevisions", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetEOBRRevisionsWin32(
            StringBuilder rMainFirmwareRevision,
            StringBuilder rUSBFirmwareRevision,
            StringBuilder rRecordRevision,
            StringBuilder rBootloaderRevision,
            StringBuilder rEOBRDllsRevision);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetEOBRRevisions", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetEOBRRevisionsPPC(
            StringBuilder rMainFirmwareRevision,
            StringBuilder rUSBFirmwareRevision,
            StringBuilder rRecordRevision,
            StringBuilder rBootloaderRevision,
            StringBuilder rEOBRDllsRevision);

        /// <summary>
        /// Clear recorder data. The password and the flag word are both passed through unchanged.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "ClearAllRecordData", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int ClearAllRecordDataWin32(string password, uint clearFlags);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "ClearAllRecordData", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int ClearAllRecordDataPPC(string password, uint clearFlags);

        [DllImport("BluetoothDev.dll", EntryPoint = "ClearAllRecordData", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTClearAllRecordDataWin32(string password, uint clearFlags);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "ClearAllRecordData", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTClearAllRecordDataPPC(string password, uint clearFlags);

        /// <summary>
        /// Read one error log entry: a type byte and a timestamp, both returned as out parameters.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetErrorLog", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetErrorLogWin32(byte index, out byte errorType, out EOBRTIMESTAMP dateTime);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetErrorLog", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetErrorLogPPC(byte index, out byte errorType, out EOBRTIMESTAMP dateTime);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetErrorLog", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetErrorLogWin32(byte index, out byte errorType, out EOBRTIMESTAMP dateTime);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetErrorLog", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetErrorLogPPC(byte index, out byte errorType, out EOBRTIMESTAMP dateTime);

        /// <summary>
        /// Set debug flags as a raw uint.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetDebugFlags", SetLastError = true)]
        static extern int SetDebugFlagsWin32(uint debugFlags);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetDebugFlags", SetLastError = true)]
        static extern int SetDebugFlagsPPC(uint debugFlags);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetDebugFlags", SetLastError = true)]
        static extern int BTSetDebugFlagsWin32(uint debugFlags);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetDebugFlags", SetLastError = true)]
        static extern int BTSetDebugFlagsPPC(uint debugFlags);

        /// <summary>
        /// Log message reader imported from the Windows CE USB DLL only; no desktop or Bluetooth
        /// variant is declared.
        /// </summary>
        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetLogMsg", SetLastError = true)]
        static extern int GetLogMsg(int msgIndex, StringBuilder msg);

        /// <summary>
        /// Read the record stored at a given storage block, page, upper or lower page half, and
        /// entry, into an EOBR_DATA.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetRecordGivenBlockPageEntry", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetRecordGivenBlockPageEntryWin32(
            uint blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, ref EOBR_DATA dataBuf);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetRecordGivenBlockPageEntry", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetRecordGivenBlockPageEntryPPC(
            uint blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetRecordGivenBlockPageEntry", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetRecordGivenBlockPageEntryWin32(
            uint blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, ref EOBR_DATA dataBuf);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetRecordGivenBlockPageEntry", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetRecordGivenBlockPageEntryPPC(
            uint blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, ref EOBR_DATA dataBuf);

        /// <summary>
        /// Write a 32-bit custom parameter at an index, value first and index second. The odometer
        /// calibration uses index 0 for the offset and index 1 for the multiplier.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "SetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetCustomParamWin32(uint customParameter, uint customParameterIndex);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "SetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int SetCustomParamPPC(uint customParameter, uint customParameterIndex);

        [DllImport("BluetoothDev.dll", EntryPoint = "SetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetCustomParamWin32(uint customParameter, uint customParameterIndex);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "SetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTSetCustomParamPPC(uint customParameter, uint customParameterIndex);

        /// <summary>
        /// Read a custom parameter: the value comes back through the first, out, parameter for the
        /// index given second.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetCustomParamWin32(out uint customParameter, uint customParameterIndex);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetCustomParamPPC(out uint customParameter, uint customParameterIndex);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetCustomParamWin32(out uint customParameter, uint customParameterIndex);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetCustomParam", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetCustomParamPPC(out uint customParameter, uint customParameterIndex);

        /// <summary>
        /// Walk the bad storage blocks. Given the last index seen, the call returns the next one as
        /// a ushort.
        /// </summary>
        [DllImport("EobrUsb.dll", EntryPoint = "GetNextBadBlock", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetNextBadBlockWin32(out ushort badBlock, ushort lastBadBlockIndex);

        [DllImport("EobrUsbEmb.dll", EntryPoint = "GetNextBadBlock", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int GetNextBadBlockPPC(out ushort badBlock, ushort lastBadBlockIndex);

        [DllImport("BluetoothDev.dll", EntryPoint = "GetNextBadBlock", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetNextBadBlockWin32(out ushort badBlock, ushort lastBadBlockIndex);

        [DllImport("BluetoothDevEmb.dll", EntryPoint = "GetNextBadBlock", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern int BTGetNextBadBlockPPC(out ushort badBlock, ushort lastBadBlockIndex);

		#endregion External DLLs

        /// <summary>
        /// Static instance the two timer callbacks are bound to. Static initializers run in textual
        /// order, so this field must stay above the callbacks and timers that use it.
        /// </summary>
        static EobrDevice EobrDeviceObject = new EobrDevice();
        /// <summary>
        /// Bluetooth poll. It is created with Timeout.Infinite as its due time, so it stays idle
        /// until Initialize or a Bluetooth-mode call restarts it with CHECK_BT_INTERVAL.
        /// </summary>
        static TimerCallback CheckBtConnection = new TimerCallback(EobrDeviceObject.CheckConnectionStatus);
        static Timer CheckBtConnectionTimer = new Timer(CheckBtConnection, null, Timeout.Infinite, CHECK_BT_INTERVAL);

        /// <summary>
        /// Initialize check, armed by a Bluetooth search for CHECK_INIT_PERIOD. Its callback
        /// disarms it on the first tick.
        /// </summary>
        static TimerCallback CheckForInitialization = new TimerCallback(EobrDeviceObject.CheckInitializeStatus);
        static Timer CheckInitalizeTimer = new Timer(CheckForInitialization, null, Timeout.Infinite, CHECK_BT_INTERVAL);

        public const int MAX_ERROR_LOG_NUM = 32;
        /// <summary>
        /// Pause, in milliseconds, between closing Bluetooth and starting the desktop USB search.
        /// </summary>
        private const int SLEEPTIME = 2000;
		/// <summary>
		/// Capacities, in characters, of the StringBuilder buffers handed to the native string
		/// readers. The native side writes into these buffers, so each must hold the longest string
		/// it returns.
		/// </summary>
		int m_SerialNumSize = 60;
		int m_UniqueIdSize = 60;
		int m_passKeySize = 60;
		int m_revisionIdSize = 10;
		/// <summary>
		/// Upper bound of the device-name index loops in the search: the Bluetooth loop reads
		/// indices 0 to 15, the desktop USB loop 1 to 15.
		/// </summary>
		int MaximumDevices = 16;
		/// <summary>
		/// Capacity of the single device-name buffer that the search loop reuses.
		/// </summary>
		int m_charSize = 255;
		int twoDevices = 2;
		int lenDateTimeStamp = 28;
        /// <summary>
        /// Bluetooth poll period in milliseconds, five seconds.
        /// </summary>
        const int CHECK_BT_INTERVAL = 5000;
        /// <summary>
        /// Delay after a Bluetooth search, fifteen seconds, after which a missing Initialize causes
        /// the stored Bluetooth address to be deleted.
        /// </summary>
        const int CHECK_INIT_PERIOD = 15000;
        /// <summary>
        /// Sizes of the static diagnostic and J-Bus device arrays. The fill loops index these
        /// arrays directly with the native positions.
        /// </summary>
        static int NUM_JBUS_DIAG_DATA = 32;
        static int NUM_JBUS_DEV = 16;
        /// <summary>
        /// Capacities of the make, model and serial buffers passed to GetJbusDeviceInfo.
        /// </summary>
        const int ARRAY_SIZE_MAKE = 5;
        const int ARRAY_SIZE_MODEL = 25;
        const int ARRAY_SIZE_SERIAL_NUM = 25;
        /// <summary>
        /// Fixed-point scales: 32 is 2^5, giving the offset five fractional bits, and 4194304 is
        /// 2^22, giving the multiplier twenty-two. For example, an offset of 1.25 is stored as 1.25
        /// * 32 = 40, and a multiplier of 0.5 as 2097152.
        /// </summary>
        const uint ODOMETER_OFFSET_5BIT_FRACTION = 32;
        const uint ODOMETER_MULTIPLIER_22BIT_FRACTION = 4194304;
        /// <summary>
        /// Offset range. 67108863.96875 * 32 = 2147483647, the largest value that fits in the 31
        /// bits below the sign bit that ConvertToEOBRValue sets for negative values.
        /// </summary>
        const double ODOMETER_OFFSET_LOWER_BOUND = -67108863.96875;
        const double ODOMETER_OFFSET_UPPER_BOUND = 67108863.96875;
        /// <summary>
        /// Multiplier range. It is never negative, and 1023.9999997 * 4194304 is about
        /// 4294967294.74, which rounds to 4294967295, the largest uint, so no multiplier in range
        /// overflows.
        /// </summary>
        const double ODOMETER_MULTIPLIER_LOWER_BOUND = 0.0;
        const double ODOMETER_MULTIPLIER_UPPER_BOUND = 1023.9999997;
        /// <summary>
        /// Custom-parameter slots that hold the offset and the multiplier.
        /// </summary>
        const uint OFFSET_INDEX = 0;
        const uint MULTIPLIER_INDEX = 1;
		/// <summary>
		/// Static result arrays returned to callers by reference. Each new J-Bus query replaces
		/// every element, so an array a caller kept from an earlier call shows the newer results.
		/// </summary>
		static QUADETOR.EOBR.JbusDiagRecord[] m_jbusDiagRecord = new QUADETOR.EOBR.JbusDiagRecord[NUM_JBUS_DIAG_DATA];
        static QUADETOR.EOBR.JbusDeviceInfo[] m_jbusDevInfo = new QUADETOR.EOBR.JbusDeviceInfo[NUM_JBUS_DEV];
        /// <summary>
        /// Mode chosen by the last search. Every device call reads it to choose USB, Bluetooth or
        /// the failure branch.
        /// </summary>
        static QUADETOR.EOBR.CommunicationsMode m_ConnectionMode = QUADETOR.EOBR.CommunicationsMode.Unknown;
        /// <summary>
        /// Set by a Bluetooth Initialize and cleared by each search. The initialize-check timer
        /// deletes the Bluetooth address while this is still false.
        /// </summary>
        static bool m_bInitStatus = false;
        /// <summary>
        /// True until a Bluetooth call returns a code other than not-connected or no-response. Only
        /// the search and BTCheckReturnStatus change it, so USB calls leave it as it is.
        /// </summary>
        static bool m_BTConnLost = true;

        /// <summary>
        /// Open API log file, or null while logging is off. WriteToApiLogIfNecessary writes only
        /// while it is set.
        /// </summary>
        static System.IO.StreamWriter m_LogAPIToFileStreamWriter = null;

		#region Constructor

		/// <summary>
		/// Empty: all shared state lives in static fields, so creating more instances changes
		/// nothing.
		/// </summary>
		public EobrDevice()
		{
		}

		#endregion

		#region IEobrDevice Members

        /// <summary>
        /// Discovers recorders over the requested transport and returns their names. Before
        /// searching, it resets the Bluetooth flags, stops both timers and stores the mode, so
        /// every later call uses this mode even when the search fails. The out array is null when
        /// no name is found, and a search that succeeds without any name is reported as not
        /// connected.
        /// </summary>
        public int SearchForEOBRDevices(
            QUADETOR.EOBR.CommunicationsMode commsMode, string companyPassKey, out string[] rDeviceNameArray)
		{
			// Starts as success. The transport branches overwrite it, and afterwards only an empty
			// result changes it again.
			DllErrorCode apiResult = DllErrorCode.S_SUCCESS;
			QUADETOR.EOBR.EobrReturnCode returnCode = QUADETOR.EOBR.EobrReturnCode.S_SUCCESS;
			// Computed once here, while the other methods query the platform on every call.
			bool isPlatformWinCE = IsPlatformWinCE(System.Environment.OSVersion.Platform);
			// One name buffer of 255 characters, reused for every index and cleared before each
			// read.
			StringBuilder deviceName = new StringBuilder(string.Empty, this.m_charSize);
			List<string> deviceList = new List<string>();

			// The passkey is written to the log as a mask, not as its value.
			WriteToApiLogIfNecessary(
                true,
                "SearchForEOBRDevices",
                string.Format("mode = {0}, companyPassKey = {1}", commsMode, "****"));

			// Marks the link as lost and initialization as pending, until a later Bluetooth
			// Initialize or Bluetooth call changes them.
			m_BTConnLost = true;
			m_bInitStatus = false;
			// A due time of Infinite stops the poll; the period argument has no effect while the
			// timer is stopped.
			CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
			CheckInitalizeTimer.Change(Timeout.Infinite, Timeout.Infinite);
			// Stored before the search result is known, so even a failed search switches every
			// later call to this transport.
			m_ConnectionMode = commsMode;
			// Assigned before any branch so the out parameter has a value when nothing is found.
			rDeviceNameArray = null;

			if (commsMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
			{
				if (isPlatformWinCE) 
				{
					apiResult = SearchBTDevicePPC(companyPassKey);
				}
				else
				{
					// Closes a desktop USB session before the Bluetooth search; the Windows CE
					// branch does not do this.
					CloseDeviceWin32();
					apiResult = SearchBTDeviceWin32(companyPassKey);
				}

				if (apiResult == DllErrorCode.S_SUCCESS)
				{
					// Reads indices 0 through MaximumDevices - 1 regardless of how many devices
					// the search found, and keeps only the non-blank names.
					for (int i = 0; i < MaximumDevices; i++)
					{
						// Clearing the buffer before each native read keeps a blank answer at this
						// index from repeating the previous name.
						deviceName.Remove(0, deviceName.Length);
						if (isPlatformWinCE == true) 
						{
							GetBTDeviceNamePPC(i, deviceName);
						}
						else 
						{
							GetBTDeviceNameWin32(i, deviceName);
						}

						// Whitespace-only names are dropped; the names that are kept are stored
						// with their original spacing.
						if ( (deviceName !=null)&&(deviceName.ToString().Trim() != string.Empty) )
						{
							deviceList.Add(deviceName.ToString());
						}
					}
				}
			}
			else if (commsMode == QUADETOR.EOBR.CommunicationsMode.USB)
			{
				if (isPlatformWinCE == true) 
				{
					// Closes any Bluetooth link and deletes the Bluetooth address before searching
					// over USB; both results are ignored.
					BTCloseDevicePPC();
					DeleteBtAddressPPC();
					// Fills deviceName with at most one device, so the Windows CE USB list has
					// zero or one entry.
					apiResult = SearchEOBRDevicesPPC(deviceName, companyPassKey);
					if (apiResult == DllErrorCode.S_SUCCESS)
					{
						if (deviceName.ToString().Trim() != string.Empty)
						{
							deviceList.Add(deviceName.ToString());
						}
					}
				}
				else 
				{
					//FOR WIN 32
					BTCloseDeviceWin32();
					// Deletes the Bluetooth address and then waits SLEEPTIME, 2000 ms, before the
					// USB search.
					DeleteBtAddressWin32();
					Thread.Sleep(SLEEPTIME);
					// The int result is reinterpreted as DllErrorCode. The name loop below runs
					// whether or not the search succeeded.
					apiResult = (DllErrorCode)SearchEOBRDevicesWin32(companyPassKey);

					// Starts at index 1, so indices 1 to 15 are read; the names come from the
					// GetUniqIdContentCS entry point.
					for (int i = 1; i < MaximumDevices; i++)
					{
						deviceName.Remove(0, deviceName.Length);
						GetUSBDeviceNameWin32(i, deviceName);

						if ( (deviceName !=null)&&(deviceName.ToString().Trim() != string.Empty) )
						{
							deviceList.Add(deviceName.ToString());
						}
					}
				}
			}
			else
            {
                // An Unknown mode skips both transports, and the mapped result is a general error.
                apiResult = DllErrorCode.S_UNKNOWN_ERROR;
            }

			// Left null for an empty list, so callers test for null rather than for length zero.
			if (deviceList.Count > 0)
			{
				rDeviceNameArray = new string[deviceList.Count];
			}

			// Copies the list in order, so the names keep the index order in which the native
			// calls returned them.
			for (int i = 0; i < deviceList.Count; i++)
			{
				rDeviceNameArray[i] = deviceList[i];
			}

			// Arms the initialize check after every Bluetooth search, even a failed one.
			// Initialize must set m_bInitStatus within CHECK_INIT_PERIOD, or the stored Bluetooth
			// address is deleted.
			if (commsMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
			{
				// The due time and the period are both CHECK_INIT_PERIOD, but the callback disarms
				// the timer on its first run, so it fires once.
				CheckInitalizeTimer.Change(CHECK_INIT_PERIOD, CHECK_INIT_PERIOD);
			}

			// Example: the search returns success but every name slot is blank, so
			// rDeviceNameArray stays null and the result becomes S_DEV_NOT_CONNECTED.
			if ((apiResult == DllErrorCode.S_SUCCESS)&&(rDeviceNameArray == null))
			{
				apiResult = DllErrorCode.S_DEV_NOT_CONNECTED;
			}

            returnCode = MapErrorCode(apiResult);

            WriteToApiLogIfNecessary(
                false, "SearchForEOBRDevices", string.Format("return {0}", returnCode));

            return (int)returnCode;
		}

        public int Initialize(string deviceName)
        {
            int errorCode = 0;
            // The name is copied into a StringBuilder because the native OpenDevice takes a
            // writable UTF-16 buffer.
            StringBuilder targetDevName = new StringBuilder(deviceName);

            WriteToApiLogIfNecessary(true, "Initialize", string.Format("deviceName = {0}", deviceName));

            // The connection mode is the one stored by the last SearchForEOBRDevices call. Until a
            // search runs, the mode is Unknown and every call takes the fallback branch.
            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                // On Windows CE the EobrUsbEmb.dll entry point is used; on other platforms,
                // EobrUsb.dll.
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = OpenDevicePPC(targetDevName);
                }
                else
                {
                    errorCode = OpenDeviceWin32(targetDevName);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                // Set before the open, so the pending initialize check will not delete the
                // Bluetooth address even if the open fails.
                m_bInitStatus = true;
                // The poll stays stopped during the open and is restarted afterwards. If
                // BTCheckReturnStatus finds the link lost, the restarted timer's next tick sees
                // m_BTConnLost and stops itself.
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = OpenDeviceBluetoothPPC(targetDevName);
                }
                else
                {
                    errorCode = OpenDeviceBluetoothWin32(targetDevName);
                }

                // Records link loss or success from the raw code. On not-connected or no-response
                // it also closes the Bluetooth device.
                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
               errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            WriteToApiLogIfNecessary(
                false, "Initialize", string.Format("return {0}", MapErrorCode(errorCode)));

            // MapErrorCode is applied again for the return value. It has no side effects, so the
            // logged code and the returned code match.
            return MapErrorCode(errorCode);
        }

        /// <summary>
        /// Reads the recorder clock and returns it as a UTC DateTime. On any failure, and whenever
        /// the timestamp cannot form a date, the out value is DateTime.MinValue. The returned code
        /// reflects only the native result, so a success code can come with MinValue.
        /// </summary>
        public int ReadClockUniversalTime(out DateTime rUniversalTime)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            // Zero-filled, so a failed call that writes nothing leaves a year of 0, which fails
            // the date check below.
            EOBRTIMESTAMP outputDateTime = new EOBRTIMESTAMP();

            WriteToApiLogIfNecessary(true, "ReadClockUniversalTime", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                // Device calls in Bluetooth mode stop the poll before the native call and restart
                // it afterwards, so no poll tick is scheduled while the call runs.
                // BTCheckReturnStatus in between updates the link state.
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetClockPPC(ref outputDateTime);
                }
                else
                {
                    errorCode = BTGetClockWin32(ref outputDateTime);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetClockPPC(ref outputDateTime);	
                }
                else
                {
                    errorCode = GetClockWin32(ref outputDateTime);
                }
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                // Range check before construction: a year above 0, a month from 1 to 12 and a day
                // from 1 to 31. It ignores month lengths, so month 2 with day 30 passes here and
                // is caught when the constructor throws.
                if (
                    (outputDateTime.year > 0)
                    && (outputDateTime.month > 0) && (outputDateTime.month <= 12)
                    && (outputDateTime.day > 0)   && (outputDateTime.day <= 31)
                )
                {
                    try 
                    {
                        // Hour, minute and second are not checked beforehand; an hour of 24 or
                        // more makes the constructor throw, and the exception is caught below.
                        rUniversalTime = new System.DateTime(
                            outputDateTime.year, outputDateTime.month, outputDateTime.day,
                            outputDateTime.hour, outputDateTime.minute, outputDateTime.second,
                            DateTimeKind.Utc);
                    }
                    catch (Exception)
                    {
                        rUniversalTime = System.DateTime.MinValue;
                    }
                } 
                else 
                {
                    rUniversalTime = System.DateTime.MinValue;
                }
            }
            else 
            {
                rUniversalTime = System.DateTime.MinValue;
            } 

            WriteToApiLogIfNecessary(
                false,
                "ReadClockUniversalTime",
                string.Format("return {0}, rUniversalTime = {1}", convertedErrorCode, rUniversalTime));

            return convertedErrorCode;
        }

        /// <summary>
        /// Writes the given time to the recorder clock. The six components are read straight from
        /// newClockUtc whatever its Kind, so a local DateTime is stored as though it were UTC;
        /// callers must pass a UTC value.
        /// </summary>
        public int SetClockUniversalTime(System.DateTime newClockUtc)
        {
            int errorCode = 0;
            // Every component of a valid DateTime fits in a ushort, including a year of up to
            // 9999, so these casts never truncate.
            EOBRTIMESTAMP inputDateTime = new EOBRTIMESTAMP(
                (ushort)newClockUtc.Year,   (ushort)newClockUtc.Month, (ushort)newClockUtc.Day,
                (ushort)newClockUtc.Hour,   (ushort)newClockUtc.Minute, (ushort)newClockUtc.Second);

            WriteToApiLogIfNecessary(
                true, "SetClockUniversalTime", string.Format("newClockUtc = {0}", newClockUtc));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetClockPPC(inputDateTime);
                }
                else
                {
                    errorCode = SetClockWin32(inputDateTime);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetClockPPC(inputDateTime);
                }
                else
                {
                    errorCode = BTSetClockWin32(inputDateTime);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            WriteToApiLogIfNecessary(
                false, "SetClockUniversalTime", string.Format("return {0}", MapErrorCode(errorCode)));

            return (MapErrorCode(errorCode));
        }

        /// <summary>
        /// Reads the GPS clock with the same date check and MinValue fallback as
        /// ReadClockUniversalTime. A success code can still come with MinValue when the GPS
        /// timestamp does not form a valid date.
        /// </summary>
        public int ReadGPSTime(out System.DateTime rGPSTime)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBRTIMESTAMP outputDateTime = new EOBRTIMESTAMP();

            WriteToApiLogIfNecessary(true, "ReadGPSTime", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetGpsClockPPC(ref outputDateTime);
                }
                else
                {
                    errorCode = GetGpsClockWin32(ref outputDateTime);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetGpsClockPPC(ref outputDateTime);
                }
                else
                {
                    errorCode = BTGetGpsClockWin32(ref outputDateTime);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                if (
                    (outputDateTime.year > 0)
                    && (outputDateTime.month > 0) && (outputDateTime.month <= 12)
                    && (outputDateTime.day > 0)   && (outputDateTime.day <= 31)
                )
                {
                    try 
                    {
                        rGPSTime = new System.DateTime(
                            outputDateTime.year, outputDateTime.month, outputDateTime.day,
                            outputDateTime.hour, outputDateTime.minute, outputDateTime.second,
                            DateTimeKind.Utc);
                    }
                    catch (Exception)
                    {
                        rGPSTime = System.DateTime.MinValue;
                    }
                } 
                else 
                {
                    rGPSTime = System.DateTime.MinValue;
                }
            }
            else 
            {
                rGPSTime = System.DateTime.MinValue;
            } 

            // The logged code is recomputed from errorCode and equals convertedErrorCode.
            WriteToApiLogIfNecessary(
                false,
                "ReadGPSTime",
                string.Format("return {0}, rGPSTime = {1}", MapErrorCode(errorCode), rGPSTime));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the device's reference timestamp, converted in the same way as the clock reading,
        /// with MinValue for any failure or invalid date.
        /// </summary>
        public int ReadReferenceTimestamp(out System.DateTime rRefTimestamp)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBRTIMESTAMP outputDateTime = new EOBRTIMESTAMP();

            WriteToApiLogIfNecessary(true, "ReadReferenceTimestamp", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetReferenceTimestampPPC(ref outputDateTime);
                }
                else
                {
                    errorCode = GetReferenceTimestampWin32(ref outputDateTime);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetReferenceTimestampPPC(ref outputDateTime);
                }
                else
                {
                    errorCode = BTGetReferenceTimestampWin32(ref outputDateTime);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                if (
                    (outputDateTime.year > 0)
                    && (outputDateTime.month > 0) && (outputDateTime.month <= 12)
                    && (outputDateTime.day > 0)   && (outputDateTime.day <= 31)
                )
                {
                    try 
                    {
                        rRefTimestamp = new System.DateTime(
                            outputDateTime.year, outputDateTime.month, outputDateTime.day,
                            outputDateTime.hour, outputDateTime.minute, outputDateTime.second,
                            DateTimeKind.Utc);
                    }
                    catch (Exception)
                    {
                        rRefTimestamp = System.DateTime.MinValue;
                    }
                } 
                else 
                {
                    rRefTimestamp = System.DateTime.MinValue;
                }
            }
            else 
            {
                rRefTimestamp = System.DateTime.MinValue;
            } 

            WriteToApiLogIfNecessary(
                false,
                "ReadReferenceTimestamp",
                string.Format("return {0}, rRefTimestamp = {1}", convertedErrorCode, rRefTimestamp));

            return convertedErrorCode;
        }

        /// <summary>
        /// Fetches the latest status record and copies it into the caller's StatusRecord. The
        /// caller's object changes only on success; on failure it keeps its earlier contents.
        /// </summary>
        public int GetCurrentData(QUADETOR.EOBR.StatusRecord eobrData, bool resetReferenceTimestampToCurrent)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            // Zero-initialized buffer that the native call fills in place through ref.
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "GetCurrentData",
                string.Format("resetReferenceTimestampToCurrent = {0}", resetReferenceTimestampToCurrent));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetCurrentDataPPC(ref convertData, resetReferenceTimestampToCurrent);
                }
                else
                {
                    errorCode = GetCurrentDataWin32(ref convertData, resetReferenceTimestampToCurrent);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetCurrentDataPPC(ref convertData, resetReferenceTimestampToCurrent);
                }
                else
                {
                    errorCode = BTGetCurrentDataWin32(ref convertData, resetReferenceTimestampToCurrent);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                // Conversion runs only after a mapped code of 0, so a failed read never overwrites
                // the caller's record with zeros.
                CopyEobrDataToStatusRecord(eobrData, convertData);
            }

            WriteToApiLogIfNecessary(
                false, "GetCurrentData", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Fetches the stored record with the given ID into eobrData, and only on success. The
        /// timestamp overload also sends record ID 0 here when it receives DateTime.MinValue.
        /// </summary>
        public int GetHistoricalData(uint recordID, QUADETOR.EOBR.StatusRecord eobrData)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "GetHistoricalData", string.Format("recordID = {0}", recordID));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetHistoricalDataPPC(recordID, ref convertData);
                }
                else
                {
                    errorCode = GetHistoricalDataWin32(recordID, ref convertData);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetHistoricalDataPPC(recordID, ref convertData);
                }
                else
                {
                    errorCode = BTGetHistoricalDataWin32(recordID, ref convertData);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                CopyEobrDataToStatusRecord(eobrData, convertData);
            }

            WriteToApiLogIfNecessary(
                false, "GetHistoricalData", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Fetches the record for a timestamp. DateTime.MinValue is treated as a request for record
        /// ID 0 and routed to the other overload, whose own entry and exit log lines appear nested
        /// inside this method's lines.
        /// </summary>
        public int GetHistoricalData(System.DateTime TimeStampUtc, QUADETOR.EOBR.StatusRecord eobrData)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            // The components are taken as they are from TimeStampUtc, whatever its Kind.
            EOBRTIMESTAMP timestamp = new EOBRTIMESTAMP(
                (ushort)TimeStampUtc.Year, (ushort)TimeStampUtc.Month,  (ushort)TimeStampUtc.Day, 
                (ushort)TimeStampUtc.Hour, (ushort)TimeStampUtc.Minute, (ushort)TimeStampUtc.Second);
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "GetHistoricalData", string.Format("TimeStampUtc = {0}", TimeStampUtc));

            // Exact equality: only DateTime.MinValue itself, with zero ticks, takes this path; a
            // time one second later goes to the native timestamp lookup.
            if (TimeStampUtc == DateTime.MinValue)
            {
                // The overload's result is already mapped, so it is not passed through
                // MapErrorCode again.
                convertedErrorCode = GetHistoricalData(0, eobrData);
            }
            else
            {
                if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
                {
                    if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                    {
                        errorCode = GetHistoricalDataPPC(timestamp, ref convertData);
                    }
                    else
                    {
                        errorCode = GetHistoricalDataWin32(timestamp, ref convertData);
                    }
                }
                else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
                {
                    CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                    if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                    {
                        errorCode = BTGetHistoricalDataPPC(timestamp, ref convertData);
                    }
                    else
                    {
                        errorCode = BTGetHistoricalDataWin32(timestamp, ref convertData);
                    }

                    BTCheckReturnStatus(errorCode);
                    CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
                }
                else
                {
                    errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
                }

                convertedErrorCode = MapErrorCode(errorCode);

                if (convertedErrorCode == 0)
                {
                    CopyEobrDataToStatusRecord(eobrData, convertData);
                }
            }

            WriteToApiLogIfNecessary(
                false, "GetHistoricalData", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Searches for the next vehicle-motion change from the given timestamp and copies the
        /// record into eobrData on success. Unlike GetHistoricalData, this method has no special
        /// case for DateTime.MinValue, which is sent as year 1, month 1, day 1.
        /// </summary>
        public int GetNextVehicleMotionChange(System.DateTime TimeStampUtc, QUADETOR.EOBR.StatusRecord eobrData)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBRTIMESTAMP timestamp = new EOBRTIMESTAMP(
                (ushort)TimeStampUtc.Year, (ushort)TimeStampUtc.Month,  (ushort)TimeStampUtc.Day, 
                (ushort)TimeStampUtc.Hour, (ushort)TimeStampUtc.Minute, (ushort)TimeStampUtc.Second);
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "GetNextVehicleMotionChange", string.Format("TimeStampUtc = {0}", TimeStampUtc));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetNextVehicleMotionChangePPC(timestamp, ref convertData);
                }
                else
                {
                    errorCode = GetNextVehicleMotionChangeWin32(timestamp, ref convertData);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetNextVehicleMotionChangePPC(timestamp, ref convertData);
                }
                else
                {
                    errorCode = BTGetNextVehicleMotionChangeWin32(timestamp, ref convertData);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                CopyEobrDataToStatusRecord(eobrData, convertData);
            }

            WriteToApiLogIfNecessary(
                false, "GetNextVehicleMotionChange", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// The same motion-change search, keyed by record ID; the uint argument selects the
        /// record-ID entry point among the overloaded externs.
        /// </summary>
        public int GetNextVehicleMotionChange(uint recordID, QUADETOR.EOBR.StatusRecord eobrData)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "GetNextVehicleMotionChange", string.Format("recordID = {0}", recordID));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetNextVehicleMotionChangePPC(recordID, ref convertData);
                }
                else
                {
                    errorCode = GetNextVehicleMotionChangeWin32(recordID, ref convertData);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetNextVehicleMotionChangePPC(recordID, ref convertData);
                }
                else
                {
                    errorCode = BTGetNextVehicleMotionChangeWin32(recordID, ref convertData);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                CopyEobrDataToStatusRecord(eobrData, convertData);
            }

            WriteToApiLogIfNecessary(
                false, "GetNextVehicleMotionChange", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Looks up the record ID for a timestamp. rRecordID is set to zero first and again after
        /// any failure, so a failed call always yields 0, which callers cannot tell apart from a
        /// real ID of 0 except by the code.
        /// </summary>
        public int GetRecordIDGivenTimestamp(System.DateTime timestamp, out uint rRecordID)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            // Assigned first because the Unknown-mode branch never reaches a native call that
            // would set it.
            rRecordID = 0;
            EOBRTIMESTAMP convertedTimestamp = new EOBRTIMESTAMP(
                (ushort)timestamp.Year, (ushort)timestamp.Month,  (ushort)timestamp.Day, 
                (ushort)timestamp.Hour, (ushort)timestamp.Minute, (ushort)timestamp.Second);

            WriteToApiLogIfNecessary(
                true, "GetRecordIDGivenTimestamp", string.Format("timestamp = {0}", timestamp));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetRecordIDGivenTimestampPPC(convertedTimestamp, out rRecordID);
                }
                else
                {
                    errorCode = GetRecordIDGivenTimestampWin32(convertedTimestamp, out rRecordID);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetRecordIDGivenTimestampPPC(convertedTimestamp, out rRecordID);
                }
                else
                {
                    errorCode = BTGetRecordIDGivenTimestampWin32(convertedTimestamp, out rRecordID);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode != 0)
            {
                rRecordID = 0;
            }

            WriteToApiLogIfNecessary(
                false, "GetRecordIDGivenTimestamp", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the odometer calibration from two custom parameters, the offset at OFFSET_INDEX
        /// and then the multiplier at MULTIPLIER_INDEX, and turns their fixed-point forms back into
        /// doubles. The multiplier is read only after the offset read returns 0, and on any failure
        /// both outputs are 0.0.
        /// </summary>
        public int GetOdometerCalibration(out double offset, out double multiplier)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            uint customParamValue = 0;
            // Starts at the offset slot and moves to the multiplier slot only between the two
            // reads.
            uint customParamIndex = OFFSET_INDEX;
            uint customParam = 0;

            WriteToApiLogIfNecessary(true, "TechnicianIF_GetOdometerCalibration", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    // customParam receives the offset and customParamValue the multiplier.
                    errorCode = GetCustomParamPPC(out customParam, customParamIndex);
                    if (errorCode == 0)
                    {
                        customParamIndex = MULTIPLIER_INDEX;
                        // If this second read fails, its code replaces the first read's success,
                        // and both outputs are zeroed below.
                        errorCode = errorCode = GetCustomParamPPC(out customParamValue, customParamIndex);
                    }
                }
                else
                {
                    errorCode = GetCustomParamWin32(out customParam, customParamIndex);
                    if (errorCode == 0)
                    {
                        customParamIndex = MULTIPLIER_INDEX;
                        errorCode = errorCode = GetCustomParamWin32(out customParamValue, customParamIndex);
                    }
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetCustomParamPPC(out customParam, customParamIndex);
                    if (errorCode == 0)
                    {
                        customParamIndex = MULTIPLIER_INDEX;
                        errorCode = errorCode = BTGetCustomParamPPC(out customParamValue, customParamIndex);
                    }
                }
                else
                {
                    errorCode = BTGetCustomParamWin32(out customParam, customParamIndex);
                    if (errorCode == 0)
                    {
                        customParamIndex = MULTIPLIER_INDEX;
                        errorCode = errorCode = BTGetCustomParamWin32(out customParamValue, customParamIndex);
                    }
                }

                // Only the last native code reaches link-loss detection: the first read's code if
                // that read failed, otherwise the second read's.
                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);
            if (convertedErrorCode == 0)
            {
                // Example: a stored offset of 0x80000028 has its sign bit set; 0x28 is 40, and 40
                // / 32 = 1.25, giving -1.25. A stored multiplier of 6291456 gives 6291456 /
                // 4194304 = 1.5.
                offset = RevertToUserValue(customParam, ODOMETER_OFFSET_5BIT_FRACTION, QUADETOR.EOBR.OdometerCalibrationDataParameter.OFFSET);
                multiplier = RevertToUserValue(customParamValue, ODOMETER_MULTIPLIER_22BIT_FRACTION, QUADETOR.EOBR.OdometerCalibrationDataParameter.MULTIPLIER);
            }
            else
            {
                offset = 0.0;
                multiplier = 0.0;
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetOdometerCalibration", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Collects the active J-Bus diagnostics. It asks for the active count, walks each index to
        /// get an ID, fetches the data for each nonzero ID, and packs the successful fetches into
        /// the static record array from slot 0. The returned array is that shared buffer, 32 slots
        /// long whatever the count, and it is null when the count is 0 or the count query fails.
        /// Only the count query's code is returned.
        /// </summary>
        public int GetActiveJbusDiagMsg(out QUADETOR.EOBR.JbusDiagRecord[] diagRecord)
        {
            int errorCode = 0;
            int errorCode2 = 0;
            int convertedErrorCode = 0;
            uint activeDiagID = 0; 
            byte numOfActiveDiagID = 0;
            // Next free slot in m_jbusDiagRecord. It advances only after a successful fetch, so
            // skipped or failed IDs leave no gaps.
            byte counterJbusDiagRec = 0;
            byte index = 0;
            // A single native buffer reused for every ID; each record is copied out before the
            // next fetch overwrites it.
            JBUS_DIAG_DATA dataBuf = new JBUS_DIAG_DATA();

            WriteToApiLogIfNecessary(true, "GetActiveJbusDiagMsg", null);

            // Erase all old jbus diagnostic records
            // before receiving new ones 
            EraseJbusDiagnosticDataBuffer();

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetNumOfActiveJbusDiagIdPPC(ref numOfActiveDiagID);
                    if (errorCode == 0)
                    {
                        // The byte index matches the byte count returned by the native call.
                        for (index = 0; index < numOfActiveDiagID; index++)
                        {
                            // The return code of the index lookup is not checked; an ID of 0 is
                            // skipped.
                            GetActiveJbusDiagIDbyIndexPPC(index, ref activeDiagID);
                            if (activeDiagID > 0)
                            {
                                errorCode2 = GetHistoricalJbusDiagDataPPC(activeDiagID, ref dataBuf);
                                if (errorCode2 == 0)
                                {
                                    // Copied into the slot given by counterJbusDiagRec, which can
                                    // differ from index once an ID has been skipped. Example: with
                                    // three active IDs where the second is 0, the records land in
                                    // slots 0 and 1, and slot 2 stays empty.
                                    CopyDiagDataToJbusDiagRecord(m_jbusDiagRecord[counterJbusDiagRec], dataBuf);
                                    counterJbusDiagRec++;
                                }
                            }
                        }

                        // A zero count yields null. A nonzero count yields the whole array even if
                        // no fetch succeeded, in which case every slot is an empty record.
                        if (numOfActiveDiagID == 0)
                        {
                            diagRecord = null;
                        }
                        else
                        {
                            // Returns the shared static array itself, not a copy.
                            diagRecord = m_jbusDiagRecord;
                        }
                    }
                    else
                    {
                        diagRecord = null;
                    }
                }
                else
                {
                    // The desktop USB path runs the same steps in the same order as the Windows CE
                    // path above: count, then index to ID, then ID to data.
                    errorCode = GetNumOfActiveJbusDiagIdWin32(ref numOfActiveDiagID);
                    if (errorCode == 0)
                    {
                        for (index = 0; index < numOfActiveDiagID; index++)
                        {
                            GetActiveJbusDiagIDbyIndexWin32(index, ref activeDiagID);
                            if (activeDiagID > 0)
                            {
                                errorCode2 = GetHistoricalJbusDiagDataWin32(activeDiagID, ref dataBuf);
                                if (errorCode2 == 0)
                                {
                                    CopyDiagDataToJbusDiagRecord(m_jbusDiagRecord[counterJbusDiagRec], dataBuf);
                                    counterJbusDiagRec++;
                                }
                            }
                        }
                        if (numOfActiveDiagID == 0)
                        {
                            diagRecord = null;
                        }
                        else
                        {
                            diagRecord = m_jbusDiagRecord;
                        }
                    }
                    else
                    {
                        diagRecord = null;
                    }
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                // In Bluetooth mode the whole count-and-fetch sequence runs with no poll tick
                // scheduled.
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetNumOfActiveJbusDiagIdPPC(ref numOfActiveDiagID);
                    if (errorCode == 0)
                    {
                        for (index = 0; index < numOfActiveDiagID; index++)
                        {
                            BTGetActiveJbusDiagIDbyIndexPPC(index, ref activeDiagID);
                            if (activeDiagID > 0)
                            {
                                errorCode2 = BTGetHistoricalJbusDiagDataPPC(activeDiagID, ref dataBuf);
                                if (errorCode2 == 0)
                                {
                                    CopyDiagDataToJbusDiagRecord(m_jbusDiagRecord[counterJbusDiagRec], dataBuf);
                                    counterJbusDiagRec++;
                                }
                            }
                        }

                        if (numOfActiveDiagID == 0)
                        {
                            diagRecord = null;
                        }
                        else
                        {
                            diagRecord = m_jbusDiagRecord;
                        }
                    }
                    else
                    {
                        diagRecord = null;
                    }
                }
                else
                {
                    errorCode = BTGetNumOfActiveJbusDiagIdWin32(ref numOfActiveDiagID);
                    if (errorCode == 0)
                    {
                        for (index = 0; index < numOfActiveDiagID; index++)
                        {
                            BTGetActiveJbusDiagIDbyIndexWin32(index, ref activeDiagID);
                            if (activeDiagID > 0)
                            {
                                errorCode2 = BTGetHistoricalJbusDiagDataWin32(activeDiagID, ref dataBuf);
                                if (errorCode2 == 0)
                                {
                                    CopyDiagDataToJbusDiagRecord(m_jbusDiagRecord[counterJbusDiagRec], dataBuf);
                                    counterJbusDiagRec++;
                                }
                            }
                        }
                        if (numOfActiveDiagID == 0)
                        {
                            diagRecord = null;
                        }
                        else
                        {
                            diagRecord = m_jbusDiagRecord;
                        }
                    }
                    else
                    {
                        diagRecord = null;
                    }
                }

                // The count query's code, not any per-ID code, decides whether the link is marked
                // lost.
                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
                diagRecord = null;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "GetActiveJbusDiagMsg", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Fetches one diagnostic entry by ID into the caller's record. The record is written only
        /// when the mapped code is 0; otherwise it keeps its contents.
        /// </summary>
        public int GetHistoricalJbusDiagMsg(QUADETOR.EOBR.JbusDiagRecord diagRecord, uint diagID)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            JBUS_DIAG_DATA dataBuf = new JBUS_DIAG_DATA();

            WriteToApiLogIfNecessary(
                true, "GetHistoricalJbusDiagMsg", string.Format("diagID = {0}", diagID));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetHistoricalJbusDiagDataPPC(diagID, ref dataBuf);
                }
                else
                {
                    errorCode = GetHistoricalJbusDiagDataWin32(diagID, ref dataBuf);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetHistoricalJbusDiagDataPPC(diagID, ref dataBuf);
                }
                else
                {
                    errorCode = BTGetHistoricalJbusDiagDataWin32(diagID, ref dataBuf);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);
            if (convertedErrorCode == 0)
            {
                CopyDiagDataToJbusDiagRecord(diagRecord, dataBuf);
            }

            WriteToApiLogIfNecessary(
                false, "GetHistoricalJbusDiagMsg", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Lists the devices on the J-Bus. It gets the count, then reads each device's bus type,
        /// make, model, serial and source device into the static m_jbusDevInfo array at the same
        /// index. The loop stops at the first failing read and returns that code, but with a
        /// nonzero count the array is still handed back, filled up to the failing index. A zero
        /// count or a failed count query returns null.
        /// </summary>
        public int GetInfoOfDeviceConnectedOnJbus(out QUADETOR.EOBR.JbusDeviceInfo[] rDevicesOnJbus)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            byte counter = 0;
            // busType carries over between devices and is changed only by the native call, while
            // sourceDevice is zeroed after each copy.
            byte busType = 0x00;
            byte numOfJbusDevices = 0;
            // After each device, CopyToJbusDeviceInfo replaces these three buffers with fresh ones
            // through its ref parameters, so one device's text never carries into the next.
            StringBuilder make = new StringBuilder(string.Empty, ARRAY_SIZE_MAKE);
            StringBuilder model = new StringBuilder(string.Empty, ARRAY_SIZE_MODEL);
            StringBuilder serialNumber = new StringBuilder(string.Empty, ARRAY_SIZE_SERIAL_NUM);
            ushort sourceDevice = 0x0000;

            WriteToApiLogIfNecessary(true, "GetInfoOfDeviceConnectedOnJbus", null);

            // Erase old J-Bus device information
            // before receiving an update
            EraseJbusDeviceInfo();

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetNumOfDevicesOnJbusPPC(ref numOfJbusDevices);
                    if (errorCode == 0)
                    {
                        for (counter = 0; counter < numOfJbusDevices; counter++)
                        {
                            // errorCode is reused for each device read, so a failure here replaces
                            // the count query's success code.
                            errorCode = GetJbusDeviceInfoPPC(counter, ref busType, make, model, serialNumber, ref sourceDevice);
                            if (errorCode != 0)
                            {
                                break;
                            }
                            else
                            {
                                // The entry lands at the same index as the native device index.
                                CopyToJbusDeviceInfo(counter, ref busType, ref make, ref model, ref serialNumber, ref sourceDevice);
                            }
                        }

                        // The test is on the count, not on errorCode, so a partial failure still
                        // returns the array.
                        if (numOfJbusDevices == 0)
                        {
                            rDevicesOnJbus = null;
                        }
                        else
                        {
                            // The shared static array is returned, all 16 slots long; slots at or
                            // beyond the count, or past a failing read, hold empty entries.
                            rDevicesOnJbus = m_jbusDevInfo;
                        }
                    }
                    else
                    {
                        rDevicesOnJbus = null;
                    }
                }
                else
                {
                    errorCode = GetNumOfDevicesOnJbusWin32(ref numOfJbusDevices);
                    if (errorCode == 0)
                    {
                        for (counter = 0; counter < numOfJbusDevices; counter++)
                        {
                            errorCode = GetJbusDeviceInfoWin32(counter, ref busType, make, model, serialNumber, ref sourceDevice);
                            if (errorCode != 0)
                            {
                                break;
                            }
                            else
                            {
                                CopyToJbusDeviceInfo(counter, ref busType, ref make, ref model, ref serialNumber, ref sourceDevice);
                            }
                        }

                        if (numOfJbusDevices == 0)
                        {
                            rDevicesOnJbus = null;
                        }
                        else
                        {
                            rDevicesOnJbus = m_jbusDevInfo;
                        }
                    }
                    else
                    {
                        rDevicesOnJbus = null;
                    }
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                // The Bluetooth paths follow the same count-then-device order, with no poll tick
                // scheduled meanwhile.
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetNumOfDevicesOnJbusPPC(ref numOfJbusDevices);
                    if (errorCode == 0)
                    {
                        for (counter = 0; counter < numOfJbusDevices; counter++)
                        {
                            errorCode = BTGetJbusDeviceInfoPPC(counter, ref busType, make, model, serialNumber, ref sourceDevice);
                            if (errorCode != 0)
                            {
                                break;
                            }
                            else 
                            {
                                CopyToJbusDeviceInfo(counter, ref busType, ref make, ref model, ref serialNumber, ref sourceDevice);
                            }
                        }

                        if (numOfJbusDevices == 0)
                        {
                            rDevicesOnJbus = null;
                        }
                        else
                        {
                            rDevicesOnJbus = m_jbusDevInfo;
                        }
                    }
                    else
                    {
                        rDevicesOnJbus = null;
                    }
                }
                else
                {
                    errorCode = BTGetNumOfDevicesOnJbusWin32(ref numOfJbusDevices);
                    if (errorCode == 0)
                    {
                        for (counter = 0; counter < numOfJbusDevices; counter++)
                        {
                            errorCode = BTGetJbusDeviceInfoWin32(counter, ref busType, make, model, serialNumber, ref sourceDevice);
                            if (errorCode != 0)
                            {
                                break;
                            }
                            else
                            {
                                CopyToJbusDeviceInfo(counter, ref busType, ref make, ref model, ref serialNumber, ref sourceDevice);
                            }
                        }

                        if (numOfJbusDevices == 0)
                        {
                            rDevicesOnJbus = null;
                        }
                        else
                        {
                            rDevicesOnJbus = m_jbusDevInfo;
                        }
                    }
                    else
                    {
                        rDevicesOnJbus = null;
                    }
                }

                // Link-loss detection sees the last code produced: the count query's, or that of
                // the failing device read.
                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
                rDevicesOnJbus = null;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "GetInfoOfDeviceConnectedOnJbus", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Closes the session. In Bluetooth mode it closes the Bluetooth link and deletes its
        /// address, and on Windows CE it also closes the USB device; in any other mode, Unknown
        /// included, it closes the USB device. The timers, flags and stored mode are left as they
        /// are, and only a new search changes the mode.
        /// </summary>
        public int Shutdown()
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(true, "Shutdown", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    // The Bluetooth close code is the one returned; the results of the address
                    // delete and the USB close are ignored.
                    errorCode = BTCloseDevicePPC();
                    DeleteBtAddressPPC();
                    // Result discarded; only the Bluetooth close result is returned.
                    CloseDevicePPC();
                }
                else
                {
                    errorCode = BTCloseDeviceWin32();
                    DeleteBtAddressWin32();
                }
            }
            else
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    // Unknown mode also lands here, so a Shutdown before any search still calls
                    // the USB close.
                    errorCode = CloseDevicePPC();
                }
                else
                {
                    errorCode = CloseDeviceWin32();
                }
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "Shutdown", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Sends a new system mode to the recorder and returns the mapped code. The value appears
        /// in the log under the label commsMode.
        /// </summary>
        public int TechnicianIF_SetSystemMode(QUADETOR.EOBR.SystemMode systemMode)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetSystemMode", string.Format("commsMode = {0}", systemMode));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetSystemModePPC(systemMode);
                }
                else
                {
                    errorCode = SetSystemModeWin32(systemMode);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetSystemModePPC(systemMode);
                }
                else
                {
                    errorCode = BTSetSystemModeWin32(systemMode);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetSystemMode", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// systemMode starts as Unknown and keeps whatever the native call writes, even on
        /// failure.
        /// </summary>
        public int TechnicianIF_GetSystemMode(out QUADETOR.EOBR.SystemMode systemMode)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            systemMode = QUADETOR.EOBR.SystemMode.Unknown;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetSystemMode", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetSystemModePPC(out systemMode);
                }
                else
                {
                    errorCode = GetSystemModeWin32(out systemMode);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetSystemModePPC(out systemMode);
                }
                else
                {
                    errorCode = BTGetSystemModeWin32(out systemMode);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetSystemMode", string.Format("return {0}, SystemMode = {1}",
                convertedErrorCode, systemMode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the active bus type as an int and casts it to ActiveBusType. The cast runs after
        /// every branch, so it always replaces the J1708 value set first. In Unknown mode
        /// tempBusType stays 0 and that 0 is cast, and after a failed native call the cast uses
        /// whatever integer the call wrote.
        /// </summary>
        public int TechnicianIF_GetBusType(out QUADETOR.EOBR.ActiveBusType currentBusType)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            int tempBusType = 0;
            currentBusType = QUADETOR.EOBR.ActiveBusType.J1708;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetBusType", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetBusTypePPC(out tempBusType);
                }
                else
                {
                    errorCode = GetBusTypeWin32(out tempBusType);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetBusTypePPC(out tempBusType);
                }
                else
                {
                    errorCode = BTGetBusTypeWin32(out tempBusType);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            // Unchecked enum cast: an integer with no matching member still becomes an
            // ActiveBusType value.
            currentBusType = (QUADETOR.EOBR.ActiveBusType)tempBusType;
            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetBusType",string.Format(
                "return {0}, currentBusType = {1}", convertedErrorCode, currentBusType));

            return convertedErrorCode;
        }

        /// <summary>
        /// Switches the recorder's active bus. The enum goes to the native call as its integer
        /// value.
        /// </summary>
        public int TechnicianIF_ChangeBusType(QUADETOR.EOBR.ActiveBusType newBusType)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_ChangeBusType", string.Format("newBusType = {0}", newBusType));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = ChangeBusTypePPC((int) newBusType);
                }
                else
                {
                    errorCode = ChangeBusTypeWin32((int) newBusType);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTChangeBusTypePPC((int) newBusType);
                }
                else
                {
                    errorCode = BTChangeBusTypeWin32((int) newBusType);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_ChangeBusType", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }            

        /// <summary>
        /// Reads the data collection rate. rDataRate is zeroed first and, unlike the string
        /// outputs, is not reset after a failed native call.
        /// </summary>
        public int TechnicianIF_ReadDataCollectionRate(out uint rDataRate)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            rDataRate = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_ReadDataCollectionRate", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = ReadDataCollectionRatePPC(out rDataRate);
                }
                else
                {
                    errorCode = ReadDataCollectionRateWin32(out rDataRate);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTReadDataCollectionRatePPC(out rDataRate);
                }
                else
                {
                    errorCode = BTReadDataCollectionRateWin32(out rDataRate);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
                rDataRate = 0;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_ReadDataCollectionRate", string.Format(
                "return {0}, rDataRate = {1}", convertedErrorCode, rDataRate));

            return convertedErrorCode;
        }

        /// <summary>
        /// Sets the data collection rate. The value is passed to the native call without any range
        /// check here.
        /// </summary>
        public int TechnicianIF_ChangeDataCollectionRate(uint newDataRate)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_ChangeDataCollectionRate", string.Format("newDataRate = {0}", newDataRate));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = ChangeDataRatePPC(newDataRate);
                }
                else
                {
                    errorCode = ChangeDataRateWin32(newDataRate);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTChangeDataRatePPC(newDataRate);
                }
                else
                {
                    errorCode = BTChangeDataRateWin32(newDataRate);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_ChangeDataCollectionRate", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Writes a new serial number. The value is logged as it is, unlike the passkey and
        /// password calls, which log a mask.
        /// </summary>
        public int TechnicianIF_SetSerialNumber(string sSerialNum)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetSerialNumber",   string.Format("sSerialNum = {0}", sSerialNum));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetSerialNumPPC(sSerialNum);
                }
                else
                {
                    errorCode = SetSerialNumWin32(sSerialNum);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetSerialNumPPC(sSerialNum);
                }
                else
                {
                    errorCode = BTSetSerialNumWin32(sSerialNum);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetSerialNumber", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Writes a new unique identifier through the current mode's DLL and returns the mapped
        /// code.
        /// </summary>
        public int TechnicianIF_SetUniqueIdentifier(string uniqueId)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetUniqueIdentifier", string.Format("uniqueId = {0}", uniqueId));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetUniqIdPPC(uniqueId);
                }
                else
                {
                    errorCode = SetUniqIdWin32(uniqueId);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetUniqIdPPC(uniqueId);
                }
                else
                {
                    errorCode = BTSetUniqIdWin32(uniqueId);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetUniqueIdentifier", string.Format(
                "return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Starts a firmware upgrade from the given file. Only the file name is logged, not the
        /// upgrade type. The call blocks for as long as the native upgrade runs, and in Bluetooth
        /// mode the poll stays stopped for that whole time.
        /// </summary>
        public int TechnicianIF_FirmwareUpgrade(string sBinaryFileName, QUADETOR.EOBR.FirmwareUpgradeType firmwareUpgradeType)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_FirmwareUpgrade", string.Format(
                "sBinaryFileName = {0}", sBinaryFileName));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = FirmwareUpgradePPC(sBinaryFileName, firmwareUpgradeType);
                }
                else
                {
                    errorCode = FirmwareUpgradeWin32(sBinaryFileName, firmwareUpgradeType);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTFirmwareUpgradePPC(sBinaryFileName, firmwareUpgradeType);
                }
                else
                {
                    errorCode = BTFirmwareUpgradeWin32(sBinaryFileName, firmwareUpgradeType);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_FirmwareUpgrade", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the engine-off communications timeout in minutes. timeoutInMinutes is zeroed first
        /// and, like the rate reader's output, is not reset after a failure.
        /// </summary>
        public int TechnicianIF_GetEngineOffCommsTimeoutDuration(out uint timeoutInMinutes)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            timeoutInMinutes = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetEngineOffCommsTimeoutDuration", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetEngineOffCommsTimeoutDurationPPC(out timeoutInMinutes);
                }
                else
                {
                    errorCode = GetEngineOffCommsTimeoutDurationWin32(out timeoutInMinutes);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetEngineOffCommsTimeoutDurationPPC(out timeoutInMinutes);
                }
                else
                {
                    errorCode = BTGetEngineOffCommsTimeoutDurationWin32(out timeoutInMinutes);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetEngineOffCommsTimeoutDuration", string.Format(
                "return {0}, timeoutInMinutes = {1}", convertedErrorCode, timeoutInMinutes));

            return convertedErrorCode;
        }

        /// <summary>
        /// Writes the engine-off communications timeout in minutes, with no validation here.
        /// </summary>
        public int TechnicianIF_SetEngineOffCommsTimeoutDuration(uint timeoutInMinutes)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetEngineOffCommsTimeoutDuration", string.Format(
                "timeoutInMinutes = {0}", timeoutInMinutes));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetEngineOffCommsTimeoutDurationPPC(timeoutInMinutes);
                }
                else
                {
                    errorCode = SetEngineOffCommsTimeoutDurationWin32(timeoutInMinutes);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetEngineOffCommsTimeoutDurationPPC(timeoutInMinutes);
                }
                else
                {
                    errorCode = BTSetEngineOffCommsTimeoutDurationWin32(timeoutInMinutes);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetEngineOffCommsTimeoutDuration", string.Format(
                "return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads five revision strings in one native call. On success each text is returned; on
        /// failure all five outputs are empty strings, never partial text.
        /// </summary>
        public int TechnicianIF_GetEOBRRevisions(
            out string mainFirmwareRevision, out string USBFirmwareRevision, 
            out string recordRevision, out string bootloaderRevision, out string EOBRDllsRevision)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            // Five separate buffers of m_revisionIdSize (10) characters each, one per revision
            // string.
            StringBuilder snMainFirmwareRevision = new StringBuilder(string.Empty, m_revisionIdSize);
            StringBuilder snUSBFirmwareRevision = new StringBuilder(string.Empty, m_revisionIdSize);
            StringBuilder snRecordRevision = new StringBuilder(string.Empty, m_revisionIdSize);
            StringBuilder snBootloaderRevision = new StringBuilder(string.Empty, m_revisionIdSize);
            StringBuilder snEOBRDllsRevision = new StringBuilder(string.Empty, m_revisionIdSize);

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetEOBRRevisions", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetEOBRRevisionsPPC(
                        snMainFirmwareRevision, snUSBFirmwareRevision, 
                        snRecordRevision, snBootloaderRevision, snEOBRDllsRevision);
                }
                else
                {
                    errorCode = GetEOBRRevisionsWin32(
                        snMainFirmwareRevision, snUSBFirmwareRevision, 
                        snRecordRevision, snBootloaderRevision, snEOBRDllsRevision);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetEOBRRevisionsPPC(
                        snMainFirmwareRevision, snUSBFirmwareRevision, 
                        snRecordRevision, snBootloaderRevision, snEOBRDllsRevision);
                }
                else
                {
                    errorCode = BTGetEOBRRevisionsWin32(
                        snMainFirmwareRevision, snUSBFirmwareRevision, 
                        snRecordRevision, snBootloaderRevision, snEOBRDllsRevision);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                mainFirmwareRevision = snMainFirmwareRevision.ToString();
                USBFirmwareRevision = snUSBFirmwareRevision.ToString();
                recordRevision = snRecordRevision.ToString();
                bootloaderRevision = snBootloaderRevision.ToString();
                EOBRDllsRevision = snEOBRDllsRevision.ToString();
            }
            else
            {
                mainFirmwareRevision = "";
                USBFirmwareRevision = "";
                recordRevision = "";
                bootloaderRevision = "";
                EOBRDllsRevision = "";
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetEOBRRevisions", string.Format(
                "return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Clears recorder data under a password and a flag word. The password is masked in the
        /// log, while the flags are logged as a number. No check happens here; the flags pass to
        /// the native side unchanged.
        /// </summary>
        public int TechnicianIF_ClearAllRecordData(string password, uint clearFlags)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_ClearAllRecordData",
                string.Format("password = {0}, clearFlags = {1}", "****", clearFlags));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = ClearAllRecordDataPPC(password, clearFlags);
                }
                else
                {
                    errorCode = ClearAllRecordDataWin32(password, clearFlags);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTClearAllRecordDataPPC(password, clearFlags);
                }
                else
                {
                    errorCode = BTClearAllRecordDataWin32(password, clearFlags);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_ClearAllRecordData", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Writes a new company passkey; the log shows a mask instead of the value.
        /// </summary>
        public int TechnicianIF_SetCompanyPassKey(string companyPassKey)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetCompanyPassKey", string.Format("companyPassKey = {0}", "****"));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetPasskeyPPC(companyPassKey);
                }
                else
                {
                    errorCode = SetPasskeyWin32(companyPassKey);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetPasskeyPPC(companyPassKey);
                }
                else
                {
                    errorCode = BTSetPasskeyWin32(companyPassKey);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetCompanyPassKey", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the company passkey into a 60-character buffer. The value reaches only the out
        /// parameter, is masked in the log, and is an empty string on failure.
        /// </summary>
        public int TechnicianIF_GetCompanyPassKey(out string rCompanyPassKey)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            StringBuilder btCompanyPassKey = new StringBuilder(string.Empty, m_passKeySize); 

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetCompanyPassKey", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetPasskeyPPC(btCompanyPassKey);
                }
                else
                {
                    errorCode = GetPasskeyWin32(btCompanyPassKey);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetPasskeyPPC(btCompanyPassKey);
                }
                else
                {
                    errorCode = BTGetPasskeyWin32(btCompanyPassKey);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                rCompanyPassKey = btCompanyPassKey.ToString();
            }
            else
            {
                rCompanyPassKey = "";
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetCompanyPassKey", string.Format(
                "return {0}, rCompanyPassKey = {1}", convertedErrorCode, "****"));

            return convertedErrorCode;
        }
			
        /// <summary>
        /// Sends a raw debug flag word and returns the mapped code.
        /// </summary>
        public int TechnicianIF_SetDebugFlags(uint debugFlags)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetDebugFlags", string.Format("debugFlags = {0}", debugFlags));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = SetDebugFlagsPPC(debugFlags);
                }
                else
                {
                    errorCode = SetDebugFlagsWin32(debugFlags);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTSetDebugFlagsPPC(debugFlags);
                }
                else
                {
                    errorCode = BTSetDebugFlagsWin32(debugFlags);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetDebugFlags", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads one error log entry by index. dateTime is MinValue unless the mapped code is 0 and
        /// the timestamp forms a valid date; there is no range pre-check here, so the constructor's
        /// exception alone rejects a bad date. errorType keeps whatever the native call wrote.
        /// </summary>
        public int TechnicianIF_GetErrorLog(byte index, out byte errorType, out DateTime dateTime)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            StringBuilder btDateTimeStamp = new StringBuilder(string.Empty, this.lenDateTimeStamp);
            EOBRTIMESTAMP outputDateTime = new EOBRTIMESTAMP();
            errorType = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetErrorLog", string.Format("index = {0}", index));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetErrorLogPPC(index, out errorType, out outputDateTime);
                }
                else
                {
                    errorCode = GetErrorLogWin32(index, out errorType, out outputDateTime);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetErrorLogPPC(index, out errorType, out outputDateTime);
                }
                else
                {
                    errorCode = BTGetErrorLogWin32(index, out errorType, out outputDateTime);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            // Set before the success test so that every path leaves a defined value.
            dateTime = DateTime.MinValue;
            if (convertedErrorCode == 0)
            {
                try 
                {
                    // Example: a zero-filled timestamp, year 0, or a month of 13 makes the
                    // constructor throw ArgumentOutOfRangeException, and dateTime stays MinValue.
                    dateTime = new System.DateTime(
                        outputDateTime.year, outputDateTime.month, outputDateTime.day,
                        outputDateTime.hour, outputDateTime.minute, outputDateTime.second,
                        DateTimeKind.Utc);
                }
                catch (Exception)
                {
                    dateTime = DateTime.MinValue;
                }
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetErrorLog", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the record at a raw storage location, given as block, page, upper or lower page
        /// half, and entry, and copies it into statusRecord only on success. The coordinates go to
        /// the native call unchecked.
        /// </summary>
        public int TechnicianIF_GetRecordGivenBlockPageEntry(
            uint blockNumber, byte pageNumber, byte upperOrLowerPage, byte entryNumber, 
            QUADETOR.EOBR.StatusRecord statusRecord)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            EOBR_DATA convertData = new EOBR_DATA();

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetRecordGivenBlockPageEntry", string.Format(
                "blockNumber = {0}, pageNumber = {1}, upperOrLowerPage = {2}, entryNumber = {3}",
                blockNumber, pageNumber, upperOrLowerPage, entryNumber));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetRecordGivenBlockPageEntryPPC(
                        blockNumber, pageNumber, upperOrLowerPage, entryNumber, ref convertData);
                }
                else
                {
                    errorCode = GetRecordGivenBlockPageEntryWin32(
                        blockNumber, pageNumber, upperOrLowerPage, entryNumber, ref convertData);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetRecordGivenBlockPageEntryPPC(
                        blockNumber, pageNumber, upperOrLowerPage, entryNumber, ref convertData);
                }
                else
                {
                    errorCode = BTGetRecordGivenBlockPageEntryWin32(
                        blockNumber, pageNumber, upperOrLowerPage, entryNumber, ref convertData);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                CopyEobrDataToStatusRecord(statusRecord, convertData);
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetRecordGivenBlockPageEntry", string.Format(
                "return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Starts API call logging to a file and replaces any log already open. If opening the file
        /// fails, the writer becomes null and the method returns DllErrorCode.S_UNKNOWN_ERROR cast
        /// to int, not a mapped return code.
        /// </summary>
        public int TechnicianIF_EnableAPICallLogging(string filename)
        {
            int returnValue = 0;

            try
            {
                // Closes the previous log first, which releases its file before the new file is
                // opened, including when the same name is given again.
                if (m_LogAPIToFileStreamWriter != null)
                {
                    m_LogAPIToFileStreamWriter.Close();
                }

                // StreamWriter with a path argument creates or overwrites the file and writes
                // UTF-8, so each enable starts a fresh log.
                m_LogAPIToFileStreamWriter = new System.IO.StreamWriter(filename);

                // Both the entry and exit lines go into the new file, because the writer is
                // already set.
                WriteToApiLogIfNecessary(true, "TechnicianIF_EnableAPICallLogging", null);
                WriteToApiLogIfNecessary(
                    false, "TechnicianIF_EnableAPICallLogging", string.Format("return {0}", returnValue));
            }
            catch (Exception)
            {
                returnValue = (int)DllErrorCode.S_UNKNOWN_ERROR;
                // Nulled because the previous writer may already be closed here; later log calls
                // then skip writing.
                m_LogAPIToFileStreamWriter = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Stops logging. Only an entry line is written, because the writer is closed before an
        /// exit line could be, and the method always returns 0.
        /// </summary>
        public int TechnicianIF_DisableAPICallLogging()
        {
            WriteToApiLogIfNecessary(true, "TechnicianIF_DisableAPICallLogging", null);

            if (m_LogAPIToFileStreamWriter != null)
            {
                // Closing flushes and releases the file before the reference is cleared.
                m_LogAPIToFileStreamWriter.Close();
                m_LogAPIToFileStreamWriter = null;
            }

            return 0;
        }

        /// <summary>
        /// Checks offset and multiplier against their ranges, converts each to fixed point, and
        /// writes the offset to slot 0 and then the multiplier to slot 1. The second write runs
        /// only after the first returns 0, so a failure between the two can leave a new offset with
        /// the old multiplier.
        /// </summary>
        public int TechnicianIF_SetOdometerCalibration(double offset, double multiplier)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            uint customParamValue = 0;
            uint customParamIndex = OFFSET_INDEX;
            uint customParam = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_SetOdometerCalibration",
                string.Format("offset = {0}, multiplier = {1}", offset, multiplier));

            // Both bounds are inclusive; NaN fails every comparison and is rejected as out of
            // bounds.
            if (ValidateValueBeforeStore(offset, ODOMETER_OFFSET_LOWER_BOUND, ODOMETER_OFFSET_UPPER_BOUND))
            {
                if (ValidateValueBeforeStore(multiplier, ODOMETER_MULTIPLIER_LOWER_BOUND, ODOMETER_MULTIPLIER_UPPER_BOUND))
                {
                    // Example: an offset of -1.25 becomes 40 with the sign bit set, 0x80000028,
                    // and a multiplier of 1.5 becomes 6291456.
                    customParam = ConvertToEOBRValue(offset, ODOMETER_OFFSET_5BIT_FRACTION);
                    customParamValue = ConvertToEOBRValue(multiplier, ODOMETER_MULTIPLIER_22BIT_FRACTION); 
                }
                else
                {
                    // A multiplier out of range means no native call is made, so the offset is not
                    // written either.
                    convertedErrorCode = (int) QUADETOR.EOBR.EobrReturnCode.S_DATA_OUT_OF_BOUND;
                }
            }
            else
            {
                convertedErrorCode = (int) QUADETOR.EOBR.EobrReturnCode.S_DATA_OUT_OF_BOUND;
            }

            // S_DATA_OUT_OF_BOUND is returned as-is, without passing through MapErrorCode, and no
            // native call is made.
            if (convertedErrorCode == 0)
            {
                if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
                {
                    if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                    {
                        errorCode = SetCustomParamPPC(customParam, customParamIndex);
                        if (errorCode == 0)
                        {
                            // Moves to the multiplier slot only after the offset write has
                            // succeeded.
                            customParamIndex = MULTIPLIER_INDEX;
                            errorCode = SetCustomParamPPC(customParamValue, customParamIndex);
                        }
                    }
                    else
                    {
                        errorCode = SetCustomParamWin32(customParam, customParamIndex);
                        if (errorCode == 0)
                        {
                            customParamIndex = MULTIPLIER_INDEX;
                            errorCode = SetCustomParamWin32(customParamValue, customParamIndex);
                        }
                    }
                }
                else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
                {
                    CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                    if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                    {
                        errorCode = BTSetCustomParamPPC(customParam, customParamIndex);
                        if (errorCode == 0)
                        {
                            customParamIndex = MULTIPLIER_INDEX;
                            errorCode = BTSetCustomParamPPC(customParamValue, customParamIndex);
                        }
                    }
                    else
                    {
                        errorCode = BTSetCustomParamWin32(customParam, customParamIndex);
                        if (errorCode == 0)
                        {
                            customParamIndex = MULTIPLIER_INDEX;
                            errorCode = BTSetCustomParamWin32(customParamValue, customParamIndex);
                        }
                    }

                    // Only the last native code reaches link-loss detection.
                    BTCheckReturnStatus(errorCode);
                    CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
                }
                else
                {
                    errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
                }

                convertedErrorCode = MapErrorCode(errorCode);
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_SetOdometerCalibration", string.Format(
                "return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Returns the next bad storage block after lastBadBlockIndex. The int argument is cast to
        /// ushort, so values outside 0 to 65535 wrap. The result is widened back to int and is 0 on
        /// any failure.
        /// </summary>
        public int TechnicianIF_GetNextBadBlock(int lastBadBlockIndex, out int badBlockIndex)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;
            ushort badBlock = 0;

            WriteToApiLogIfNecessary(
                true, "TechnicianIF_GetNextBadBlock", string.Format("lastBadBlockIndex = {0}", lastBadBlockIndex));

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    // Unchecked cast: 65537 is sent as 1, and -1 as 65535.
                    errorCode = GetNextBadBlockPPC(out badBlock, (ushort) lastBadBlockIndex);
                }
                else
                {
		            errorCode = GetNextBadBlockWin32(out badBlock, (ushort) lastBadBlockIndex);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetNextBadBlockPPC(out badBlock, (ushort) lastBadBlockIndex);
                }
                else
                {
		            errorCode = BTGetNextBadBlockWin32(out badBlock, (ushort) lastBadBlockIndex);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            if (convertedErrorCode == 0)
            {
                // Widening from ushort keeps the block number unchanged.
                badBlockIndex = badBlock;
            }
            else
            {
                badBlockIndex = 0;
            }

            WriteToApiLogIfNecessary(
                false, "TechnicianIF_GetNextBadBlock", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Pings the device and returns the mapped code. In Bluetooth mode it also refreshes
        /// m_BTConnLost, which is how the poll detects a dropped link. The poll timer calls it from
        /// a thread-pool thread.
        /// </summary>
        public int TestConnection()
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            WriteToApiLogIfNecessary(true, "TestConnection", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = PingDevicePPC();
                }
                else
                {
                    errorCode = PingDeviceWin32();
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTPingDevicePPC();
                }
                else
                {
                    errorCode = BTPingDeviceWin32();
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);

            WriteToApiLogIfNecessary(false, "TestConnection", string.Format("return {0}", convertedErrorCode));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the serial number into a 60-character buffer. On success the text is returned and
        /// logged; on failure an empty string is returned.
        /// </summary>
        public int GetSerialNumber(out string rSerialNumber)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            StringBuilder btSerialNumber = new StringBuilder(string.Empty, m_SerialNumSize); 

            WriteToApiLogIfNecessary(
                true, "GetSerialNumber", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetSerialNoPPC(btSerialNumber);
                }
                else
                {
                    errorCode = GetSerialNoWin32(btSerialNumber);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetSerialNoPPC(btSerialNumber);
                }
                else
                {
                    errorCode = BTGetSerialNoWin32(btSerialNumber);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);
            if (convertedErrorCode == 0)
            {
                rSerialNumber = btSerialNumber.ToString();
            }
            else
            {
                rSerialNumber = "";
            }

            WriteToApiLogIfNecessary(
                false, "GetSerialNumber", string.Format(
                "return {0}, rSerialNumber = {1}", convertedErrorCode, rSerialNumber));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reads the unique identifier into a 60-character buffer. On success the text is returned
        /// and logged; on failure an empty string is returned.
        /// </summary>
        public int GetUniqueIdentifier(out string uniqueId)
        {
            int errorCode = 0;
            int convertedErrorCode = 0;

            StringBuilder btUniqueId = new StringBuilder(string.Empty, m_UniqueIdSize);

            WriteToApiLogIfNecessary(
                true, "GetUniqueIdentifier", null);

            if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.USB)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = GetUniqIdPPC(btUniqueId);
                }
                else
                {
                    errorCode = GetUniqIdWin32(btUniqueId);
                }
            }
            else if (m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, CHECK_BT_INTERVAL);
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    errorCode = BTGetUniqIdPPC(btUniqueId);
                }
                else
                {
                    errorCode = BTGetUniqIdWin32(btUniqueId);
                }

                BTCheckReturnStatus(errorCode);
                CheckBtConnectionTimer.Change(CHECK_BT_INTERVAL, CHECK_BT_INTERVAL);
            }
            else
            {
                errorCode = (int)DllErrorCode.S_UNKNOWN_ERROR;
            }

            convertedErrorCode = MapErrorCode(errorCode);
            if (convertedErrorCode == 0)
            {
                uniqueId = btUniqueId.ToString();
            }
            else
            {
                uniqueId = "";
            }

            WriteToApiLogIfNecessary(
                false, "GetUniqueIdentifier", string.Format(
                "return {0}, uniqueId = {1}", convertedErrorCode, uniqueId));

            return convertedErrorCode;
        }

        /// <summary>
        /// Reports the inverse of m_BTConnLost. It is false after every search until a Bluetooth
        /// call returns a code other than not-connected or no-response. USB calls never change the
        /// flag, so in USB mode it stays false.
        /// </summary>
        public void GetBtConnectionStatus(out bool btConnectionStatus)
        {
            btConnectionStatus = !m_BTConnLost;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Poll timer callback, run on a thread-pool thread every CHECK_BT_INTERVAL. While the mode
        /// is Bluetooth and the link is not marked lost, it pings through TestConnection, which
        /// stops and restarts this same timer. Otherwise it stops the timer until Initialize or a
        /// Bluetooth call restarts it.
        /// </summary>
        public void CheckConnectionStatus(object stateInfo)
        {
            // A ping that reports not-connected or no-response sets m_BTConnLost, so the next tick
            // takes the else branch and stops the timer.
            if ((m_ConnectionMode == QUADETOR.EOBR.CommunicationsMode.Bluetooth)&&(m_BTConnLost == false))
            {
                this.TestConnection();
            }
            else
            {
                CheckBtConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Initialize-check callback. It disarms its timer on the first tick, and it deletes the
        /// stored Bluetooth address when no Bluetooth Initialize has run since the last search.
        /// </summary>
        public void CheckInitializeStatus(object stateInfo)
        {
            // Disarmed before the flag test, so the periodic schedule set by the search yields a
            // single run.
            CheckInitalizeTimer.Change(Timeout.Infinite, Timeout.Infinite);
            if (m_bInitStatus == false)
            {
                if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
                {
                    DeleteBtAddressPPC();
                }
                else
                {
                    DeleteBtAddressWin32();
                }
            }
        }

		/// <summary>
		/// True only for PlatformID.WinCE; every other platform uses the desktop DLLs.
		/// </summary>
		private bool IsPlatformWinCE(PlatformID platformType)
		{
            bool platformResult;

			if (platformType == PlatformID.WinCE)
			{
				platformResult = true;
			}
			else 
			{
				platformResult = false;
			}

            return platformResult;
		}

		/// <summary>
		/// Updates the Bluetooth link state from a raw DLL code, before mapping. Not-connected and
		/// no-response mark the link lost, close the Bluetooth device and stop the poll. Every
		/// other code, general errors included, marks the link as up.
		/// </summary>
		private void BTCheckReturnStatus(int errorCode)
		{
			// The comparison uses raw ints before mapping, so S_WRONG_SIGNATURE_CRC, which
			// MapErrorCode also turns into not connected, does not count as link loss here.
			if ( (errorCode == (int)DllErrorCode.S_DEV_NOT_CONNECTED)
				|| (errorCode == (int)DllErrorCode.S_DEV_NO_RESPONSE))
			{
				m_BTConnLost = true;

				if (IsPlatformWinCE(System.Environment.OSVersion.Platform) == true)
				{
					BTCloseDevicePPC();
				}
				else 
				{
					BTCloseDeviceWin32();
				}

				// Stopped here, but the caller's next line restarts the timer; its first tick then
				// finds m_BTConnLost set, and CheckConnectionStatus stops it again.
				CheckBtConnectionTimer.Change(Timeout.Infinite, Timeout.Infinite);
			}
			else 
			{
				// Any other code, including a general error or a signature/CRC mismatch, marks the
				// link as up.
				m_BTConnLost = false;
			}
		}

        /// <summary>
        /// Casts the raw native int to DllErrorCode and maps it. An integer with no named member
        /// falls to the default case and becomes a general error.
        /// </summary>
        private int MapErrorCode(int errorCode)
        {
            DllErrorCode inputValue = (DllErrorCode) errorCode;
            QUADETOR.EOBR.EobrReturnCode returnValue = MapErrorCode(inputValue);

            return ((int) returnValue);
        }

        /// <summary>
        /// Translates DLL codes into the interface's return codes. Several DLL codes collapse into
        /// one return code, so callers cannot tell no-response from not-connected, or a flash
        /// failure from an internal error.
        /// </summary>
        private QUADETOR.EOBR.EobrReturnCode MapErrorCode(DllErrorCode errorCode)
		{
			QUADETOR.EOBR.EobrReturnCode mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_SUCCESS;

			switch(errorCode) 
			{
				// Callers test the mapped value against 0 before converting any output, so success
				// must keep mapping to a code whose value is 0.
				case DllErrorCode.S_SUCCESS:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_SUCCESS;
					break;
				case DllErrorCode.S_NO_DATA:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_NO_DATA;
					break;
				// The names differ: the DLL's S_NO_HIST_DATA becomes S_NO_HISTORICAL_DATA.
				case DllErrorCode.S_NO_HIST_DATA:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_NO_HISTORICAL_DATA;
					break;
				case DllErrorCode.S_DEV_NOT_CONNECTED:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_DEV_NOT_CONNECTED;
					break;
				case DllErrorCode.S_DEV_NO_RESPONSE:
					// No response is folded into not connected, just as BTCheckReturnStatus treats
					// both as link loss.
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_DEV_NOT_CONNECTED;
					break;
				// An unexpected reply command is reported as a general error.
				case DllErrorCode.S_WRONG_COMMAND_BACK:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_GENERAL_ERROR;
					break;
				// A signature or CRC mismatch is also reported as S_DEV_NOT_CONNECTED.
				case DllErrorCode.S_WRONG_SIGNATURE_CRC:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_DEV_NOT_CONNECTED;
					break;
				case DllErrorCode.S_NO_SERIAL_DRIVER:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_NO_SERIAL_DRIVER;
					break;
				case DllErrorCode.S_UNKNOWN_ERROR:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_GENERAL_ERROR;
					break;
				case DllErrorCode.S_INVALID_DATE_TIME:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_INVALID_DATE_TIME;
					break;
				case DllErrorCode.S_DEV_INTERNAL_ERROR:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_DEV_INTERNAL_ERROR;
					break;
				case DllErrorCode.S_DEV_FLASH_FAILURE:
					// A flash failure is reported as an internal device error.
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_DEV_INTERNAL_ERROR;
					break;
                case DllErrorCode.S_FUNC_NOT_IMPLEMENTED:
                    mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_FUNC_NOT_IMPLEMENTED;
                    break;
                // A busy-communications result is reported as S_COMMS_BUSY.
                case DllErrorCode.S_COMMS_BUSY:
                    mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_COMMS_BUSY;
                    break;
				// Any code without a case, including values cast from unknown integers, becomes a
				// general error.
				default:
					mappedErrorCode = QUADETOR.EOBR.EobrReturnCode.S_GENERAL_ERROR;
					break;
			}

			return mappedErrorCode;
        }

        /// <summary>
        /// Copies one native record into a StatusRecord field by field. Floats become decimals, and
        /// indicator bytes become a bool, chars or an enum. Both timestamps become UTC DateTimes,
        /// or MinValue when they do not form a valid date.
        /// </summary>
        private void CopyEobrDataToStatusRecord(QUADETOR.EOBR.StatusRecord eobrData, EOBR_DATA convertData)
        {
            // Any nonzero byte counts as engine on, 2 as well as 1.
            if (convertData.engineUseIndicator > 0)
            {
                eobrData.IsEngineOn = true;
            }
            else
            {
                eobrData.IsEngineOn = false;
            }

            // RecordID keeps the native uint, while OverallStatus and the bus type are cast to
            // int; an overallStatus of 0x80000000 or above comes out negative.
            eobrData.RecordID = convertData.recordID;
            eobrData.OverallStatus = (int) convertData.overallStatus;
            eobrData.CurrentActiveBusType = (int) convertData.activeBusType;
            // Casting a float to decimal throws OverflowException for NaN, infinity or magnitudes
            // beyond decimal's range, and this method does not catch that exception.
            eobrData.OdometerReading = (decimal) convertData.odometer.totalTripDistance;
            eobrData.Tachometer = (decimal) convertData.odometer.tachometer; 
            eobrData.SpeedometerReading = (decimal) convertData.speedometer.speed;
            eobrData.InstantFuelEconomy = (decimal) convertData.instFuelEconomy;
            eobrData.AverageFuelEconomy = (decimal) convertData.avgFuelEconomy;
            // Only 0 and 1 are valid cruise-control states. Any other byte maps to Null, never
            // to an undefined enum value.
            if ((convertData.cruiseControlStatus == 0) || (convertData.cruiseControlStatus == 1))
            {
                // C# does not like directly assigning a byte. It needs to be casted into enum type.
                eobrData.CruiseControlStatus = (QUADETOR.EOBR.StatusRecord.CruiseControlSetEnum) convertData.cruiseControlStatus; 
            }
            else
            {
                eobrData.CruiseControlStatus = QUADETOR.EOBR.StatusRecord.CruiseControlSetEnum.Null;
            }
            // Both transmission ranges hand their two raw bytes to the constructor in firstChar,
            // secondChar order.
            eobrData.TransmissionRangeAttained = new QUADETOR.EOBR.TransmissionRange(
                convertData.transmissionRangeAttained.firstChar, convertData.transmissionRangeAttained.secondChar);
            eobrData.TransmissionRangeSelected = new QUADETOR.EOBR.TransmissionRange(
                convertData.transmissionRangeSelected.firstChar, convertData.transmissionRangeSelected.secondChar);
            eobrData.TotalFuelUsed = (decimal) convertData.totalFuelUsed;
            eobrData.BrakePressure = (decimal) convertData.brakePressure;
            // Unchecked uint-to-int cast: 0x80000000 and above come out negative.
            eobrData.DiagnosticData_dwAddress = (int) convertData.diagnosticData_dwAddress;
            eobrData.DiagnosticData_bReserved = (int) convertData.diagnosticData_bReserved;

            // Reset first, so an invalid or rejected date leaves MinValue instead of the record's
            // previous time.
            eobrData.TimeStampUtc = DateTime.MinValue;
            // This is the same pre-check the clock readers use; impossible day-and-month pairs
            // pass it and are caught when the constructor throws.
            if (
                (convertData.timestamp.year > 0)
                && (convertData.timestamp.month > 0) && (convertData.timestamp.month <= 12)
                && (convertData.timestamp.day > 0)   && (convertData.timestamp.day <= 31)
            )
            {
                try 
                {
                    System.DateTime tempTimestamp = new System.DateTime(
                        convertData.timestamp.year, convertData.timestamp.month, convertData.timestamp.day, 
                        convertData.timestamp.hour, convertData.timestamp.minute, convertData.timestamp.second,
                        DateTimeKind.Utc);
                    eobrData.TimeStampUtc = tempTimestamp;
                }
                catch (Exception)
                {
                    eobrData.TimeStampUtc = System.DateTime.MinValue;
                }
            }

            // The GPS time is converted independently, so one timestamp can be valid while the
            // other is MinValue.
            eobrData.GpsTimeStampUtc = DateTime.MinValue;
            if (
                (convertData.gpsPosition.gpsTimestamp.year > 0)
                && (convertData.gpsPosition.gpsTimestamp.month > 0) 
                    && (convertData.gpsPosition.gpsTimestamp.month <= 12)
                && (convertData.gpsPosition.gpsTimestamp.day > 0)   
                    && (convertData.gpsPosition.gpsTimestamp.day <= 31)
            )
            {
                try
                {
                    System.DateTime rGPSTime = new System.DateTime(
                        convertData.gpsPosition.gpsTimestamp.year, 
                        convertData.gpsPosition.gpsTimestamp.month,
                        convertData.gpsPosition.gpsTimestamp.day, 
                        convertData.gpsPosition.gpsTimestamp.hour,
                        convertData.gpsPosition.gpsTimestamp.minute, 
                        convertData.gpsPosition.gpsTimestamp.second,
                        DateTimeKind.Utc);
                    eobrData.GpsTimeStampUtc = rGPSTime;
                }
                catch (Exception)
                {
                    eobrData.GpsTimeStampUtc = System.DateTime.MinValue;
                }
            }
            
            // The coordinates keep whatever sign the device sent; the hemisphere indicators are
            // copied separately as characters.
            eobrData.GpsLatitude = (decimal) convertData.gpsPosition.latitude;
            // Each indicator byte becomes the char with the same code, so a byte of 0 yields the
            // null character, not the digit zero.
            eobrData.NorthSouthInd = (char) convertData.gpsPosition.northSouthInd;
            eobrData.GpsLongitude = (decimal) convertData.gpsPosition.longitude;
            eobrData.EastWestInd = (char) convertData.gpsPosition.eastWestInd;
            eobrData.PosFixIndicator = (char) convertData.gpsPosition.posFixIndicator;
        }

        /// <summary>
        /// True when the value lies within the inclusive range; NaN fails both comparisons and
        /// yields false.
        /// </summary>
        private bool ValidateValueBeforeStore(
            double varToCompare, double referenceVarLowerBound, double referenceVarUpperBound)
        {
            bool retVal;

            if ((varToCompare <= referenceVarUpperBound) && (varToCompare >= referenceVarLowerBound))
            {
                retVal = true;
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Turns a double into sign-magnitude fixed point. It scales the magnitude by
        /// bitForFraction, rounds half up, and sets bit 31 for negative values. Example with a
        /// scale of 32: -0.03 gives a magnitude of 0.96, which truncates to 0 with a fraction of
        /// 0.96, rounds up to 1, and returns 0x80000001.
        /// </summary>
        private uint ConvertToEOBRValue(double varToConvert, uint bitForFraction)
        {
            uint convertedUint = 0;
            uint integerPart = 0;
            double fracPart = 0.0;
            bool isVarToConvertNeg = false;
            double btTempVal = 0.0;

            if (varToConvert < 0)
            {
                isVarToConvertNeg = true;
                varToConvert *= -1;
            }

            btTempVal = varToConvert * bitForFraction;
            // The cast truncates toward zero; the range checks done beforehand keep the scaled
            // value within a uint.
            integerPart = (uint)btTempVal;
            fracPart = btTempVal - integerPart;
            // Half rounds up: a scaled value of 2.5 becomes 3, and 2.49 becomes 2.
            if (fracPart >= 0.5F)
            {
                integerPart++;
            }
            convertedUint = integerPart;

            // in the case that the variable is negative
            // the most significant bit is set to 1
            if (isVarToConvertNeg == true)
            {
                // Bit 31 is free only because the offset range keeps the scaled magnitude at or
                // below 2147483647.
                convertedUint = convertedUint | 0x80000000;
            }
        
            return convertedUint;
        }

        /// <summary>
        /// Inverse of ConvertToEOBRValue. Bit 31 is read as a sign only for OFFSET; for MULTIPLIER
        /// all 32 bits count as magnitude, which matches its non-negative range.
        /// </summary>
        private double RevertToUserValue(
            uint varToRevert, uint bitForFraction, QUADETOR.EOBR.OdometerCalibrationDataParameter odometerParameter)
        {
            bool isVarToRevertNeg = false;
            double convertedValue = 0.0;

            if ((odometerParameter == QUADETOR.EOBR.OdometerCalibrationDataParameter.OFFSET) 
                && ((varToRevert & 0x80000000) == 0x80000000))
            {
                isVarToRevertNeg = true;
                varToRevert &= 0x7FFFFFFF;
            }

            // Example: 0x80000001 read as an offset gives 1 / 32 = 0.03125 and then -0.03125, so a
            // stored -0.03 reads back at a precision of one thirty-second.
            convertedValue = (double)varToRevert / (double)bitForFraction;
            if (isVarToRevertNeg == true)
            {
                convertedValue *= -1;
            }

            return convertedValue;
        }

        /// <summary>
        /// Appends one line per call entry or exit while a log writer is open. Each line starts
        /// with the local DateTime.Now in its default string form, and the parameters follow "with"
        /// when given. Any exception is swallowed, so logging never changes an API result.
        /// </summary>
        private void WriteToApiLogIfNecessary(bool isEntering, string function, string parameters)
        {
            try
            {
                if (m_LogAPIToFileStreamWriter != null)
                {
                    string callDirection;
                    if (isEntering == true)
                    {
                        callDirection = "Entering";
                    }
                    else
                    {
                        callDirection = "Exiting";
                    }

                    if (parameters != null)
                    {
                        m_LogAPIToFileStreamWriter.WriteLine(
                            "{0} - {1} {2}() with {3}", System.DateTime.Now, callDirection, function, parameters);
                    }
                    else
                    {
                        m_LogAPIToFileStreamWriter.WriteLine(
                            "{0} - {1} {2}()", System.DateTime.Now, callDirection, function);
                    }

                    // Flushed after every line, so each entry reaches the file at once even if the
                    // writer is never closed.
                    m_LogAPIToFileStreamWriter.Flush();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Copies one native diagnostic entry into a JbusDiagRecord. The initial and current
        /// timestamps become UTC DateTimes with the same date check and MinValue fallback used for
        /// status records.
        /// </summary>
        private void CopyDiagDataToJbusDiagRecord(QUADETOR.EOBR.JbusDiagRecord diagData, JBUS_DIAG_DATA convertData)
        {
            diagData.JbusDiagnosticID = convertData.diagID;
            diagData.CurrentActiveBusType = convertData.activeBusType;
            diagData.DiagErrorParam = convertData.diagErrorParam;
            diagData.Fmi = convertData.fmi;
            diagData.OccurenceCount = convertData.occurrenceCount;
            // lampStatus widens from ushort to uint without changing its value.
            diagData.LampStatus = (uint)convertData.lampStatus;

            // Reset first, so an invalid initial date leaves MinValue.
            diagData.TimeStampUtcInitial = DateTime.MinValue;
            if (
                (convertData.timestampInitial.year > 0)
                && (convertData.timestampInitial.month > 0) && (convertData.timestampInitial.month <= 12)
                && (convertData.timestampInitial.day > 0)   && (convertData.timestampInitial.day <= 31)
            )
            {
                try 
                {
                    System.DateTime tempTimestamp = new System.DateTime(
                        convertData.timestampInitial.year, convertData.timestampInitial.month, convertData.timestampInitial.day, 
                        convertData.timestampInitial.hour, convertData.timestampInitial.minute, convertData.timestampInitial.second,
                        DateTimeKind.Utc);
                    diagData.TimeStampUtcInitial = tempTimestamp;
                }
                catch (Exception)
                {
                    diagData.TimeStampUtcInitial = System.DateTime.MinValue;
                }
            }

            // Converted independently of the initial time, so one of the two can be valid while
            // the other is MinValue.
            diagData.TimeStampUtcCurrent = DateTime.MinValue;
            if (
                (convertData.timestampCurrent.year > 0)
                && (convertData.timestampCurrent.month > 0) && (convertData.timestampCurrent.month <= 12)
                && (convertData.timestampCurrent.day > 0)   && (convertData.timestampCurrent.day <= 31)
            )
            {
                try 
                {
                    System.DateTime tempTimestamp = new System.DateTime(
                        convertData.timestampCurrent.year, convertData.timestampCurrent.month, convertData.timestampCurrent.day, 
                        convertData.timestampCurrent.hour, convertData.timestampCurrent.minute, convertData.timestampCurrent.second,
                        DateTimeKind.Utc);
                    diagData.TimeStampUtcCurrent = tempTimestamp;
                }
                catch (Exception)
                {
                    diagData.TimeStampUtcCurrent = System.DateTime.MinValue;
                }
            }
        }

        /// <summary>
        /// Copies one device's details into m_jbusDevInfo[index], then gives the caller fresh make,
        /// model and serial buffers and a zero sourceDevice through the ref parameters. index must
        /// be below NUM_JBUS_DEV, which is 16.
        /// </summary>
        private void CopyToJbusDeviceInfo(
			byte index, ref byte busType, 
			ref StringBuilder make, ref StringBuilder model, 
			ref StringBuilder serialNumber, ref ushort sourceDevice)
        {
			// index is the native device index, so the entries line up with the order in which the
			// device reported them.
			m_jbusDevInfo[index].CurrentActiveBusType = busType;
			m_jbusDevInfo[index].Make = make.ToString();
			m_jbusDevInfo[index].Model = model.ToString();
			m_jbusDevInfo[index].SerialNumber = serialNumber.ToString();
			m_jbusDevInfo[index].SourceDevice = sourceDevice;

			// Fresh buffers with the same capacities replace the caller's locals, so the next
			// native read starts from empty buffers.
			make = new StringBuilder(string.Empty, ARRAY_SIZE_MAKE);
			model = new StringBuilder(string.Empty, ARRAY_SIZE_MODEL);
			serialNumber = new StringBuilder(string.Empty, ARRAY_SIZE_SERIAL_NUM);
			sourceDevice = 0;
        }

        /// <summary>
        /// Replaces all 32 slots with new empty records. The array object stays the same, so an
        /// array returned earlier now shows the empty records, while record objects a caller kept
        /// separately keep their old values.
        /// </summary>
        private void EraseJbusDiagnosticDataBuffer()
        {
            // Erase all old jbus diagnostic records
			// before receiving new ones 
			for (int i = 0; i < NUM_JBUS_DIAG_DATA; i++)
			{
				m_jbusDiagRecord[i] = new QUADETOR.EOBR.JbusDiagRecord();
			}
        }

		/// <summary>
		/// The same reset for the 16 device slots, run before each device query.
		/// </summary>
		private void EraseJbusDeviceInfo()
		{
			// Erase old J-Bus device information
			// before receiving an update
			for (int i = 0; i < NUM_JBUS_DEV; i++)
            {
                m_jbusDevInfo[i] = new QUADETOR.EOBR.JbusDeviceInfo();
            }
		}

        #endregion
    }
}
