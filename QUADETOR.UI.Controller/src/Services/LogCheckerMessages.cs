using System;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadRecentTrailerInspection", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadRecentTrailerInspectionRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string unitCodeForTrailer;
    
    public DownloadRecentTrailerInspectionRequest() {
    }
    
    public DownloadRecentTrailerInspectionRequest(string unitCodeForTrailer) {
        this.unitCodeForTrailer = unitCodeForTrailer;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadRecentTrailerInspectionResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadRecentTrailerInspectionResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentTrailerInspectionResult;
    
    public DownloadRecentTrailerInspectionResponse() {
    }
    
    public DownloadRecentTrailerInspectionResponse(QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentTrailerInspectionResult) {
        this.DownloadRecentTrailerInspectionResult = DownloadRecentTrailerInspectionResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitLogs", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitLogsRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EmployeeLogList employeeLogsToSave;
    
    public SubmitLogsRequest() {
    }
    
    public SubmitLogsRequest(QUADETOR.Shared.ProxyData.EmployeeLogList employeeLogsToSave) {
        this.employeeLogsToSave = employeeLogsToSave;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitLogsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitLogsResponse {
    
    public SubmitLogsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitUnassignedDrivingPeriods", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitUnassignedDrivingPeriodsRequest {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod[] periods;
    
    public SubmitUnassignedDrivingPeriodsRequest() {
    }
    
    public SubmitUnassignedDrivingPeriodsRequest(QUADETOR.Shared.ProxyData.UnassignedDrivingPeriod[] periods) {
        this.periods = periods;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitUnassignedDrivingPeriodsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitUnassignedDrivingPeriodsResponse {
    
    public SubmitUnassignedDrivingPeriodsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitUnassignedEobrFailurePeriods", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitUnassignedEobrFailurePeriodsRequest {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.UnassignedEobrFailurePeriod[] periods;
    
    public SubmitUnassignedEobrFailurePeriodsRequest() {
    }
    
    public SubmitUnassignedEobrFailurePeriodsRequest(QUADETOR.Shared.ProxyData.UnassignedEobrFailurePeriod[] periods) {
        this.periods = periods;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitUnassignedEobrFailurePeriodsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitUnassignedEobrFailurePeriodsResponse {
    
    public SubmitUnassignedEobrFailurePeriodsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitEobrConfiguration", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitEobrConfigurationRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EobrConfiguration eobrConfig;
    
    public SubmitEobrConfigurationRequest() {
    }
    
    public SubmitEobrConfigurationRequest(QUADETOR.Shared.ProxyData.EobrConfiguration eobrConfig) {
        this.eobrConfig = eobrConfig;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitEobrConfigurationResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitEobrConfigurationResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EobrConfiguration SubmitEobrConfigurationResult;
    
    public SubmitEobrConfigurationResponse() {
    }
    
    public SubmitEobrConfigurationResponse(QUADETOR.Shared.ProxyData.EobrConfiguration SubmitEobrConfigurationResult) {
        this.SubmitEobrConfigurationResult = SubmitEobrConfigurationResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitRoutePositions", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitRoutePositionsRequest {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.RoutePosition[] routePositions;
    
    public SubmitRoutePositionsRequest() {
    }
    
    public SubmitRoutePositionsRequest(QUADETOR.Shared.ProxyData.RoutePosition[] routePositions) {
        this.routePositions = routePositions;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitRoutePositionsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitRoutePositionsResponse {
    
    public SubmitRoutePositionsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitFuelPurchases", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitFuelPurchasesRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.FuelPurchaseList fuelPurchases;
    
    public SubmitFuelPurchasesRequest() {
    }
    
    public SubmitFuelPurchasesRequest(QUADETOR.Shared.ProxyData.FuelPurchaseList fuelPurchases) {
        this.fuelPurchases = fuelPurchases;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitFuelPurchasesResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitFuelPurchasesResponse {
    
    public SubmitFuelPurchasesResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="InitiateFileUpload", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class InitiateFileUploadRequest {
    
    public InitiateFileUploadRequest() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="InitiateFileUploadResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class InitiateFileUploadResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string InitiateFileUploadResult;
    
    public InitiateFileUploadResponse() {
    }
    
    public InitiateFileUploadResponse(string InitiateFileUploadResult) {
        this.InitiateFileUploadResult = InitiateFileUploadResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="UploadFile", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class UploadFileRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string uploadToken;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=1)]
    public string clientFilename;
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=2)]
    public long totalBytesToSend;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=3)]
    public byte[] fileChunkToAppend;
    
    public UploadFileRequest() {
    }
    
    public UploadFileRequest(string uploadToken, string clientFilename, long totalBytesToSend, byte[] fileChunkToAppend) {
        this.uploadToken = uploadToken;
        this.clientFilename = clientFilename;
        this.totalBytesToSend = totalBytesToSend;
        this.fileChunkToAppend = fileChunkToAppend;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="UploadFileResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class UploadFileResponse {
    
    public UploadFileResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitEngineRecords", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitEngineRecordsRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EngineRecordList engineRecords;
    
    public SubmitEngineRecordsRequest() {
    }
    
    public SubmitEngineRecordsRequest(QUADETOR.Shared.ProxyData.EngineRecordList engineRecords) {
        this.engineRecords = engineRecords;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitEngineRecordsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitEngineRecordsResponse {
    
    public SubmitEngineRecordsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="ReverseGeocode", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class ReverseGeocodeRequest {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.GpsLocation[] gpsLocations;
    
    public ReverseGeocodeRequest() {
    }
    
    public ReverseGeocodeRequest(QUADETOR.Shared.ProxyData.GpsLocation[] gpsLocations) {
        this.gpsLocations = gpsLocations;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="ReverseGeocodeResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class ReverseGeocodeResponse {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.GpsLocation[] ReverseGeocodeResult;
    
    public ReverseGeocodeResponse() {
    }
    
    public ReverseGeocodeResponse(QUADETOR.Shared.ProxyData.GpsLocation[] ReverseGeocodeResult) {
        this.ReverseGeocodeResult = ReverseGeocodeResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitDriverHoursAvailableSummaries", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitDriverHoursAvailableSummariesRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.DriveHoursAvailableSummaryList hoursAvailableSummaries;
    
    public SubmitDriverHoursAvailableSummariesRequest() {
    }
    
    public SubmitDriverHoursAvailableSummariesRequest(QUADETOR.Shared.ProxyData.DriveHoursAvailableSummaryList hoursAvailableSummaries) {
        this.hoursAvailableSummaries = hoursAvailableSummaries;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitDriverHoursAvailableSummariesResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitDriverHoursAvailableSummariesResponse {
    
    public SubmitDriverHoursAvailableSummariesResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitVehicleInspections", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitVehicleInspectionsRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.VehicleInspectionList vehicleInspectionList;
    
    public SubmitVehicleInspectionsRequest() {
    }
    
    public SubmitVehicleInspectionsRequest(QUADETOR.Shared.ProxyData.VehicleInspectionList vehicleInspectionList) {
        this.vehicleInspectionList = vehicleInspectionList;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="SubmitVehicleInspectionsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class SubmitVehicleInspectionsResponse {
    
    public SubmitVehicleInspectionsResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="ChangePassword", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class ChangePasswordRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string newPassword;
    
    public ChangePasswordRequest() {
    }
    
    public ChangePasswordRequest(string newPassword) {
        this.newPassword = newPassword;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="ChangePasswordResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class ChangePasswordResponse {
    
    public ChangePasswordResponse() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="EmployeeNameForCode", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class EmployeeNameForCodeRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string employeeCode;
    
    public EmployeeNameForCodeRequest() {
    }
    
    public EmployeeNameForCodeRequest(string employeeCode) {
        this.employeeCode = employeeCode;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="EmployeeNameForCodeResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class EmployeeNameForCodeResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string EmployeeNameForCodeResult;
    
    public EmployeeNameForCodeResponse() {
    }
    
    public EmployeeNameForCodeResponse(string EmployeeNameForCodeResult) {
        this.EmployeeNameForCodeResult = EmployeeNameForCodeResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="GetDMOTime", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class GetDMOTimeRequest {
    
    public GetDMOTimeRequest() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="GetDMOTimeResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class GetDMOTimeResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public System.DateTime GetDMOTimeResult;
    
    public GetDMOTimeResponse() {
    }
    
    public GetDMOTimeResponse(System.DateTime GetDMOTimeResult) {
        this.GetDMOTimeResult = GetDMOTimeResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLogCheckerComplianceDates", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadLogCheckerComplianceDatesRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public System.DateTime latestDate;
    
    public DownloadLogCheckerComplianceDatesRequest() {
    }
    
    public DownloadLogCheckerComplianceDatesRequest(System.DateTime latestDate) {
        this.latestDate = latestDate;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLogCheckerComplianceDatesResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadLogCheckerComplianceDatesResponse {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.LogCheckerComplianceDates[] DownloadLogCheckerComplianceDatesResult;
    
    public DownloadLogCheckerComplianceDatesResponse() {
    }
    
    public DownloadLogCheckerComplianceDatesResponse(QUADETOR.Shared.ProxyData.LogCheckerComplianceDates[] DownloadLogCheckerComplianceDatesResult) {
        this.DownloadLogCheckerComplianceDatesResult = DownloadLogCheckerComplianceDatesResult;
    }
}
