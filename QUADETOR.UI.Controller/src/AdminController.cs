/*
 * Gives the user interface administrative access to the device reached through EobrReader.Current.
 * It covers startup discovery and initialization, reading and writing device settings, firmware
 * upgrade, debug logging, clearing records and setting the clock, plus local and server log
 * counts. Most getters first check that a current reader exists, then swallow any exception and
 * return a default: null, an empty string, zero, Unknown or DateTime.MinValue. The setters only
 * check for a reader and let device exceptions reach the caller. The logging, clearing and clock
 * methods turn a non-success return code into an ApplicationException.
 */
using System;
using QUADETOR.EOBR;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.Share;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.UI.Controller.Configuration;

namespace QUADETOR.UI.Controller
{
  public class AdminController : ControllerBase
  {
    #region Methods

    /// <summary>
    /// Static method used to find and initialize any attached devices.  This method 
    /// is called at startup so that we have enough time to establish communications
    /// before user log in.
    /// Returns true if devices were found and initialized.
    /// </summary>
    public static bool PerformAutoDiscovery()
    {
      bool result = false;

      // Every exception is swallowed here, including those rethrown by HandleException inside
      // PerformDeviceDiscovery, so a discovery or initialization failure at startup only yields
      // false.
      try
      {
        AdminController controller = new AdminController();
        string[] devices = controller.PerformDeviceDiscovery();
        if (devices != null && devices.Length > 0)
        {
          // Only the first discovered device is initialized; any others in the list are ignored.
          string deviceName = devices[0];
          controller.InitializeEOBR(deviceName);

          result = true;
        }
      }
      catch{}

      return result;
    }

    /// <summary>
    /// Releases any QUADETOR resources.
    /// </summary>
    public static bool Shutdown()
    {
      bool result = true;

      // The result is true whenever Dispose returns; an exception from Dispose propagates instead
      // of changing the result.
      EobrReader.Current.Dispose();

      return result;
    }

    public string[] PerformDeviceDiscovery()
    {
      try
      {
        // Discovery is limited to USB, and the second argument is passed to the reader unchanged.
        CommunicationsMode mode = CommunicationsMode.USB;
        string[] deviceList = EobrReader.Current.Technician_PerformFullDeviceDiscovery(mode, "All Devices");
        return deviceList;
      }
      catch (Exception excp)
      {
        // HandleException logs and rethrows, so a discovery error reaches the caller as an
        // exception.
        HandleException(excp);
        return null;
      }
    }

    public void InitializeEOBR(string deviceName)
    {
      // There is no null check or catch, so this needs EobrReader.Current to exist and lets device
      // errors propagate. PerformAutoDiscovery relies on its own catch for that.
      EobrReader.Current.Technician_InitializeEobrDevice(deviceName);
    }

    #region EOBR Property Manipulators

    /// <summary>
    /// Returns true if the Kit EOBR device is attached to the KIT.
    /// </summary>
    public bool IsEOBRDeviceAvailable
    {
      get
      {
        // Reads the static availability flag on EobrReader without touching EobrReader.Current.
        bool avail = EobrReader.IsEobrDeviceAvailable;

        return avail;
      }
    }

    public string GetEobrIdentifier()
    {
      // Stays null both when there is no reader and when the device call throws, so null means the
      // identifier could not be read.
      string eobrId = null;

      if (EobrReader.Current != null)
      {
        try
        {
          eobrId = EobrReader.Current.Technician_GetUniqueIdentifier();
        }
        catch (Exception) { }
      }

      return eobrId;
    }

    /// <summary>
    /// Like the other setters, this only guards against a missing reader. A device exception
    /// reaches the caller, unlike the matching getter, which swallows it.
    /// </summary>
    public void SetEobrIdentifier(string uniqueId)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.SetUniqueIdentifier(uniqueId);
      }
    }

    public string GetEobrSerialNumber()
    {
      string serialNumber = null;

      if (EobrReader.Current != null)
      {
        try
        {
          serialNumber = EobrReader.Current.GetSerialNumber();
        }
        catch (Exception) { }
      }

      return serialNumber;
    }

    public void SetEobrSerialNumber(string eobrSerialNumber)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.SetSerialNumber(eobrSerialNumber);
      }
    }

    public SystemMode GetEobrSystemMode()
    {
      SystemMode mode = SystemMode.Unknown;

      if (EobrReader.Current != null)
      {
        try
        {
          // The raw integer from the device is cast to SystemMode without a range check, so a
          // value with no matching member still comes back as that number.
          mode = (SystemMode)EobrReader.Current.GetSystemMode();
        }
        catch (Exception) { }
      }

      return mode;
    }

    public void SetEobrSystemMode(int sysMode)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.SetSystemMode(sysMode);
      }
    }

    public int GetEobrDataInterval()
    {
      // Zero is returned both when there is no reader and when the read fails, so it cannot be
      // told apart from a device rate of zero.
      int interval = 0;

      if (EobrReader.Current != null)
      {
        try
        {
          interval = EobrReader.Current.GetDataCollectionRate();
        }
        catch (Exception) { }
      }

      return interval;
    }

    public void SetEobrDataInterval(int dataInterval)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.Technician_SetDataCollectionRate(dataInterval);
      }
    }

    public DateTime GetEobrDeviceTime()
    {
      // DateTime.MinValue marks a clock that could not be read; otherwise the device value is read
      // as universal time.
      DateTime ts = DateTime.MinValue;

      if (EobrReader.Current != null)
      {
        try
        {
          ts = EobrReader.Current.Technician_ReadClockUniversalTime();
        }
        catch (Exception) { }
      }

      return ts;
    }

    public void SetEobrDeviceTime(DateTime newTimestampUtc)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.Technician_SetClockUniversalTime(newTimestampUtc);
      }
    }

    public DateTime GetEobrReferenceTimestamp()
    {
      DateTime ts = DateTime.MinValue;

      if (EobrReader.Current != null)
      {
        try
        {
          ts = EobrReader.Current.Technician_ReadReferenceTimestamp();
        }
        catch (Exception) { }
      }

      return ts;
    }
   
    public int UpdateEobrFirmware(string fileName)
    {
      // -1 means there is no reader. Otherwise the device's own return code is passed through, and
      // exceptions from the upgrade are not caught.
      int result = -1;

      if (EobrReader.Current != null)
      {
        result = EobrReader.Current.Technician_FirmwareUpgrade(fileName);
      }

      return result;
    }

    /// <summary>
    /// Returns true only when the revision call reports S_SUCCESS. The out values are empty strings
    /// when there is no reader, but after a non-success call they hold whatever that call assigned.
    /// </summary>
    public bool GetEobrVersionInfo(out string firmwareVersion, out string bootloaderVersion, out string usbVersion, out string statusRecordVersion, out string dllVersion)
    {
      // 1) Default to failure, so we wont have to remember this later
      bool returnResult = false;

      // 2) do some precondition checks, or set some default out params
      firmwareVersion = string.Empty;
      bootloaderVersion = string.Empty;
      usbVersion = string.Empty;
      statusRecordVersion = string.Empty;
      dllVersion = string.Empty;

      if (EobrReader.Current != null)
      {
        // The device call takes its outputs in a different order (firmware, USB, status record,
        // DLL, bootloader) from this method's parameters. They are matched by name, so reordering
        // either list needs care.
        try
        {
          //Get Firmware, USB Driver, Status Record and API Version
          int result = EobrReader.Current.Technician_GetEOBRRevisions(out firmwareVersion, out usbVersion, out statusRecordVersion, out dllVersion, out bootloaderVersion);
          if (result == (int)EobrReturnCode.S_SUCCESS)
            returnResult = true;
        }
        catch (Exception) { }
      }

      return returnResult;
    }

    public void SetBusType(int busType)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.Technician_SetBusType(busType);
      }
    }

    public ActiveBusType GetBusType()
    {
       // Unknown is returned when there is no reader or when the read throws.
       ActiveBusType result = ActiveBusType.Unknown;

      if (EobrReader.Current != null)
      {
        try
        {
          result = EobrReader.Current.Technician_GetBusType();
        }
        catch (Exception){}       
      }

      return result;
    }

    public void SetEngineTimeoutDuration(int timeout)
    {
      if (EobrReader.Current != null)
      {
        EobrReader.Current.Technician_SetEngineOffCommsTimeoutDuration(timeout);
      }
    }

    public int GetEngineTimeoutDuration()
    {
      // Zero is returned when there is no reader or when the read throws.
      int timeout = 0;

      if (EobrReader.Current != null)
      {
        try
        {
          timeout = EobrReader.Current.Technician_GetEngineOffCommsTimeoutDuration();
        }
        catch (Exception) { }
      }

      return timeout;
    }

    public string GetEobrCompanyPassKey()
    {
      // Defaults to an empty string when the pass key cannot be read, unlike the identifier and
      // serial number getters, which return null.
      string passKey = "";

      if (EobrReader.Current != null)
      {
        try
        {
          passKey = EobrReader.Current.Technician_GetCompanyPassKey();
        }
        catch (Exception) { }
      }

      return passKey;
    }

    #endregion

    public StatusRecord GetCurrentEOBRData(bool updateRefTimestamp, bool convertOdometer)
    {
      // A new record is returned on every path. With no reader, or a read that throws, the caller
      // gets the record as constructed and cannot tell it from a real read.
      StatusRecord data = new StatusRecord();
      if (EobrReader.Current != null)
      {
        try
        {
          EobrReader.Current.Technician_GetCurrentData(data, updateRefTimestamp, convertOdometer);
        }
        catch (Exception) { }
      }

      return data;
    }

    public decimal GetEobrDashboardOdometerValue(decimal odometerValue)
    {
      decimal convOdo = 0;

      if (EobrReader.Current != null)
      {
        // Not wrapped in try, so conversion errors propagate; zero is returned only when there is
        // no reader.
        convOdo = EobrReader.Current.Technician_ConvertToDashboardOdometer(odometerValue);
      }

      return convOdo;
    }

    public double GetEobrOdometerOffset()
    {
      // Each call reads both calibration values and keeps only the offset. The multiplier method
      // does the same, so a caller needing both makes two device reads.
      double offset = 0;

      if (EobrReader.Current != null)
      {
        double mult;
        EobrReader.Current.ReadOdometerCalibrationValues(out offset, out mult);
      }
      
      return offset;
    }

    public double GetEobrOdometerMultiplier()
    {
      double mult = 0;

      if (EobrReader.Current != null)
      {
       double offset = 0;
       EobrReader.Current.ReadOdometerCalibrationValues(out offset, out mult);
      }

      return mult;
    }

    public bool GetEobrErrorLog(int errLogNbr, out int code, out DateTime timestamp)
    {
      bool result = false;
      code = -1;
      timestamp = DateTime.MinValue;

      if (EobrReader.Current != null)
      { 
        try
        {
          // errLogNbr is truncated to a byte for the device call; in the default unchecked
          // context, 257 becomes 1.
          byte errCode = 0;
          DateTime timeStamp = DateTime.MinValue;
          int rc = EobrReader.Current.Technician_GetErrorLog((byte)errLogNbr, out errCode, out timeStamp);
          timestamp = timeStamp;
          // The byte code widens to an int from 0 to 255. The -1 default survives only when the
          // call is not made or throws before this point.
          code = errCode;
          // Success here is compared with EobrReader.ERR_SUCCESS rather than the EobrReturnCode
          // value the other methods use.
          result = (rc == EobrReader.ERR_SUCCESS);
        }
        catch (Exception) { }
      }

      return result;
    }

    /// <summary>
    /// Turns on EOBR Debug logging
    /// </summary>
    public void EnableLogging(string filename)
    {
      if (EobrReader.Current != null)
      {
        // A non-success code is reported in lowercase hex through {0:x}; for example, 255 shows as
        // 'ff' and -1 as 'ffffffff'.
        int retVal = EobrReader.Current.Technician_EnableLogging(filename);
        if (retVal != (int)EobrReturnCode.S_SUCCESS)
        {
          throw new ApplicationException(string.Format("API method failed with return code '{0:x}'", retVal));
        }
      }
    }

    /// <summary>
    /// Disables EOBR Debug logging
    /// </summary>
    public void DisableLogging()
    {
      if (EobrReader.Current != null)
      {
        int retVal = EobrReader.Current.Technician_DisableLogging();
        if (retVal != (int)EobrReturnCode.S_SUCCESS)
        {
          throw new ApplicationException(string.Format("API method failed with return code '{0:x}'", retVal));
        }
      }
    }

    /// <summary>
    /// Used in a test environment to reset the device.
    /// </summary>
    public void PerformClearHistoricalData()
    {
      if (EobrReader.Current != null)
      {
        // The key passed to each clear call is built from a fixed prefix and the serial number
        // read through GetEobrSerialNumber.
        string pin = string.Format("EOBR{0}", GetEobrSerialNumber());
        // The three record types are cleared in sequence, and each step runs only if the previous
        // one returned S_SUCCESS. retVal therefore ends as the first failing code, which the check
        // below reports.
        int retVal = EobrReader.Current.Technician_ClearAllRecordData(pin, DataRecordType.ErrorLog);
        if (retVal == (int)EobrReturnCode.S_SUCCESS)
        {
          retVal = EobrReader.Current.Technician_ClearAllRecordData(pin, DataRecordType.HistoricSummaryLog2);
        }
        if (retVal == (int)EobrReturnCode.S_SUCCESS)
        {
          retVal = EobrReader.Current.Technician_ClearAllRecordData(pin, DataRecordType.FuelAndDistanceSummaryRecord);
        }

        if (retVal != (int)EobrReturnCode.S_SUCCESS)
        {
          throw new ApplicationException(string.Format("API method '{1}' failed with return code '{0:x}'", retVal, "Technician_ClearAllRecordData"));
        }
      }
    }

    /// <summary>
    /// Used in a test environment to initialize the device clock.
    /// </summary>
    public void PerformClockSynchronization()
    {
      if (EobrReader.Current != null)
      {
        // The host's current UTC time is written, so the device clock follows the host clock.
        DateTime timestamp = DateTime.UtcNow;
        int retVal = EobrReader.Current.Technician_SetClockUniversalTime(timestamp);
        if (retVal != (int)EobrReturnCode.S_SUCCESS)
        {
          throw new ApplicationException(string.Format("API method '{1}' failed with return code '{0:x}'", retVal, "Technician_SetClockUniversalTime"));
        }
      }
    }

    /// <summary>
    /// Gets the number of log that exist only within the internal storage.
    /// </summary>
    public int GetLocalLogCount()
    {
      // The count is scoped by CurrentUser, which is whatever any controller last stored in the
      // shared state.
      EmployeeLogFacade facade = new EmployeeLogFacade(CurrentUser);

      int logCount = facade.FetchLogCountByStatus(LogSourceStatusEnum.LocalUnsubmitted);

      return logCount;
    }

    /// <summary>
    /// Gets the number of logs that have the server log status.
    /// </summary>
    public int GetServerLogCount()
    {
      EmployeeLogFacade facade = new EmployeeLogFacade(CurrentUser);

      int logCount = facade.FetchLogCountByStatus(LogSourceStatusEnum.DMOServerLog);

      return logCount;
    }

    #endregion

  }
}
