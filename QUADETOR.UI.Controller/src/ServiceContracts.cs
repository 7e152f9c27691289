using System;

/// <summary>
/// Log checker service contract
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public interface ILogCheckerService
{
    QUADETOR.Shared.ProxyData.AuthenticationInfo IsAuthenticated(string username, string password);

    QUADETOR.Shared.ProxyData.EmployeeLogList DownloadLogsInDateRange(System.DateTime startDate, System.DateTime endDate);

    QUADETOR.Shared.ProxyData.EmployeeRule DownloadEmployeeRuleSettings();

    QUADETOR.Shared.ProxyData.LocationCode[] DownloadLocationCodes();

    QUADETOR.Shared.ProxyData.EobrConfiguration DownloadEobrConfiguration(string eobrSerialNumber);

    QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentVehicleInspection(string eobrSerialNumber);

    QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentTrailerInspection(string unitCodeForTrailer);

    void SubmitLogs(QUADETOR.Shared.ProxyData.EmployeeLogList employeeLogsToSave);

    void SubmitUnassignedDrivingPeriods(QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod[] periods);

    void SubmitUnassignedEobrFailurePeriods(QUADETOR.Shared.ProxyData.UnassignedEobrFailurePeriod[] periods);

    QUADETOR.Shared.ProxyData.EobrConfiguration SubmitEobrConfiguration(QUADETOR.Shared.ProxyData.EobrConfiguration eobrConfig);

    void SubmitRoutePositions(QUADETOR.Shared.ProxyData.RoutePosition[] routePositions);

    void SubmitFuelPurchases(QUADETOR.Shared.ProxyData.FuelPurchaseList fuelPurchases);

    string InitiateFileUpload();

    void UploadFile(string uploadToken, string clientFilename, long totalBytesToSend, byte[] fileChunkToAppend);

    void SubmitEngineRecords(QUADETOR.Shared.ProxyData.EngineRecordList engineRecords);

    QUADETOR.Shared.ProxyData.GpsLocation[] ReverseGeocode(QUADETOR.Shared.ProxyData.GpsLocation[] gpsLocations);

    void SubmitDriverHoursAvailableSummaries(QUADETOR.Shared.ProxyData.DriveHoursAvailableSummaryList hoursAvailableSummaries);

    void SubmitVehicleInspections(QUADETOR.Shared.ProxyData.VehicleInspectionList vehicleInspectionList);

    void ChangePassword(string newPassword);

    string EmployeeNameForCode(string employeeCode);

    System.DateTime GetDMOTime();
}
