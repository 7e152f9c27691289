using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Text;

using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;

/// <summary>
/// Client for the log checker service.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThrough]
public class LogCheckerServiceClient : CFClientBase<ILogCheckerService>, ILogCheckerService
{
    /// <summary>
    /// The default endpoint of the service.
    /// </summary>
    public static System.ServiceModel.EndpointAddress EndpointAddress = new System.ServiceModel.EndpointAddress("https://logchecker.example/QUADETORServices/LogCheckerService.svc");

    private const string ActionNamespace = "http://www.fleetlogs.example/MobileServices/ILogCheckerService/";

    private static readonly string[] ProtectedOperations = new string[]
    {
        "IsAuthenticated",
        "DownloadLogsInDateRange",
        "DownloadEmployeeRuleSettings",
        "DownloadLocationCodes",
        "DownloadEobrConfiguration",
        "DownloadRecentVehicleInspection",
        "DownloadRecentTrailerInspection",
        "SubmitLogs",
        "SubmitUnassignedDrivingPeriods",
        "SubmitUnassignedEobrFailurePeriods",
        "SubmitEobrConfiguration",
        "SubmitRoutePositions",
        "SubmitFuelPurchases",
        "InitiateFileUpload",
        "UploadFile",
        "SubmitEngineRecords",
        "ReverseGeocode",
        "SubmitDriverHoursAvailableSummaries",
        "SubmitVehicleInspections",
        "ChangePassword",
        "EmployeeNameForCode",
        "GetDMOTime"
    };

    public LogCheckerServiceClient()
        : this(CreateDefaultBinding(), EndpointAddress)
    {
    }

    public LogCheckerServiceClient(Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {
        this.addProtectionRequirements(binding);
    }

    public static Binding CreateDefaultBinding()
    {
        CustomBinding binding = new CustomBinding();
        binding.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8));
        binding.Elements.Add(new HttpsTransportBindingElement());
        return binding;
    }

    public AuthenticationInfo IsAuthenticated(string username, string password)
    {
        IsAuthenticatedResponse response = this.IsAuthenticated(new IsAuthenticatedRequest(username, password));
        return response.IsAuthenticatedResult;
    }

    public EmployeeLogList DownloadLogsInDateRange(DateTime startDate, DateTime endDate)
    {
        DownloadLogsInDateRangeResponse response = this.DownloadLogsInDateRange(new DownloadLogsInDateRangeRequest(startDate, endDate));
        return response.DownloadLogsInDateRangeResult;
    }

    public EmployeeRule DownloadEmployeeRuleSettings()
    {
        DownloadEmployeeRuleSettingsResponse response = this.DownloadEmployeeRuleSettings(new DownloadEmployeeRuleSettingsRequest());
        return response.DownloadEmployeeRuleSettingsResult;
    }

    public LocationCode[] DownloadLocationCodes()
    {
        DownloadLocationCodesResponse response = this.DownloadLocationCodes(new DownloadLocationCodesRequest());
        return response.DownloadLocationCodesResult;
    }

    public EobrConfiguration DownloadEobrConfiguration(string eobrSerialNumber)
    {
        DownloadEobrConfigurationResponse response = this.DownloadEobrConfiguration(new DownloadEobrConfigurationRequest(eobrSerialNumber));
        return response.DownloadEobrConfigurationResult;
    }

    public VehicleInspection DownloadRecentVehicleInspection(string eobrSerialNumber)
    {
        DownloadRecentVehicleInspectionResponse response = this.DownloadRecentVehicleInspection(new DownloadRecentVehicleInspectionRequest(eobrSerialNumber));
        return response.DownloadRecentVehicleInspectionResult;
    }

    public VehicleInspection DownloadRecentTrailerInspection(string unitCodeForTrailer)
    {
        DownloadRecentTrailerInspectionResponse response = this.DownloadRecentTrailerInspection(new DownloadRecentTrailerInspectionRequest(unitCodeForTrailer));
        return response.DownloadRecentTrailerInspectionResult;
    }

    public void SubmitLogs(EmployeeLogList employeeLogsToSave)
    {
        this.SubmitLogs(new SubmitLogsRequest(employeeLogsToSave));
    }

    public void SubmitUnassignedDrivingPeriods(UnassignedDrivingPeriod[] periods)
    {
        this.SubmitUnassignedDrivingPeriods(new SubmitUnassignedDrivingPeriodsRequest(periods));
    }

    public void SubmitUnassignedEobrFailurePeriods(UnassignedEobrFailurePeriod[] periods)
    {
        this.SubmitUnassignedEobrFailurePeriods(new SubmitUnassignedEobrFailurePeriodsRequest(periods));
    }

    public EobrConfiguration SubmitEobrConfiguration(EobrConfiguration eobrConfig)
    {
        SubmitEobrConfigurationResponse response = this.SubmitEobrConfiguration(new SubmitEobrConfigurationRequest(eobrConfig));
        return response.SubmitEobrConfigurationResult;
    }

    public void SubmitRoutePositions(RoutePosition[] routePositions)
    {
        this.SubmitRoutePositions(new SubmitRoutePositionsRequest(routePositions));
    }

    public void SubmitFuelPurchases(FuelPurchaseList fuelPurchases)
    {
        this.SubmitFuelPurchases(new SubmitFuelPurchasesRequest(fuelPurchases));
    }

    public string InitiateFileUpload()
    {
        InitiateFileUploadResponse response = this.InitiateFileUpload(new InitiateFileUploadRequest());
        return response.InitiateFileUploadResult;
    }

    public void UploadFile(string uploadToken, string clientFilename, long totalBytesToSend, byte[] fileChunkToAppend)
    {
        this.UploadFile(new UploadFileRequest(uploadToken, clientFilename, totalBytesToSend, fileChunkToAppend));
    }

    public void SubmitEngineRecords(EngineRecordList engineRecords)
    {
        this.SubmitEngineRecords(new SubmitEngineRecordsRequest(engineRecords));
    }

    public GpsLocation[] ReverseGeocode(GpsLocation[] gpsLocations)
    {
        ReverseGeocodeResponse response = this.ReverseGeocode(new ReverseGeocodeRequest(gpsLocations));
        return response.ReverseGeocodeResult;
    }

    public void SubmitDriverHoursAvailableSummaries(DriveHoursAvailableSummaryList hoursAvailableSummaries)
    {
        this.SubmitDriverHoursAvailableSummaries(new SubmitDriverHoursAvailableSummariesRequest(hoursAvailableSummaries));
    }

    public void SubmitVehicleInspections(VehicleInspectionList vehicleInspectionList)
    {
        this.SubmitVehicleInspections(new SubmitVehicleInspectionsRequest(vehicleInspectionList));
    }

    public void ChangePassword(string newPassword)
    {
        this.ChangePassword(new ChangePasswordRequest(newPassword));
    }

    public string EmployeeNameForCode(string employeeCode)
    {
        EmployeeNameForCodeResponse response = this.EmployeeNameForCode(new EmployeeNameForCodeRequest(employeeCode));
        return response.EmployeeNameForCodeResult;
    }

    public DateTime GetDMOTime()
    {
        GetDMOTimeResponse response = this.GetDMOTime(new GetDMOTimeRequest());
        return response.GetDMOTimeResult;
    }

    public LogCheckerComplianceDates[] DownloadLogCheckerComplianceDates(DateTime latestDate)
    {
        DownloadLogCheckerComplianceDatesResponse response = this.DownloadLogCheckerComplianceDates(new DownloadLogCheckerComplianceDatesRequest(latestDate));
        return response.DownloadLogCheckerComplianceDatesResult;
    }

    private static CFInvokeInfo CreateInvokeInfo(string operation)
    {
        CFInvokeInfo info = new CFInvokeInfo();
        info.Action = ActionNamespace + operation;
        info.ExtraTypes = new Type[] { typeof(ProxyBase) };
        info.RequestIsWrapped = true;
        info.ReplyAction = ActionNamespace + operation + "Response";
        info.ResponseIsWrapped = true;
        return info;
    }

    private IsAuthenticatedResponse IsAuthenticated(IsAuthenticatedRequest request)
    {
        return base.Invoke<IsAuthenticatedRequest, IsAuthenticatedResponse>(CreateInvokeInfo("IsAuthenticated"), request);
    }

    private DownloadLogsInDateRangeResponse DownloadLogsInDateRange(DownloadLogsInDateRangeRequest request)
    {
        return base.Invoke<DownloadLogsInDateRangeRequest, DownloadLogsInDateRangeResponse>(CreateInvokeInfo("DownloadLogsInDateRange"), request);
    }

    private DownloadEmployeeRuleSettingsResponse DownloadEmployeeRuleSettings(DownloadEmployeeRuleSettingsRequest request)
    {
        return base.Invoke<DownloadEmployeeRuleSettingsRequest, DownloadEmployeeRuleSettingsResponse>(CreateInvokeInfo("DownloadEmployeeRuleSettings"), request);
    }

    private DownloadLocationCodesResponse DownloadLocationCodes(DownloadLocationCodesRequest request)
    {
        return base.Invoke<DownloadLocationCodesRequest, DownloadLocationCodesResponse>(CreateInvokeInfo("DownloadLocationCodes"), request);
    }

    private DownloadEobrConfigurationResponse DownloadEobrConfiguration(DownloadEobrConfigurationRequest request)
    {
        return base.Invoke<DownloadEobrConfigurationRequest, DownloadEobrConfigurationResponse>(CreateInvokeInfo("DownloadEobrConfiguration"), request);
    }

    private DownloadRecentVehicleInspectionResponse DownloadRecentVehicleInspection(DownloadRecentVehicleInspectionRequest request)
    {
        return base.Invoke<DownloadRecentVehicleInspectionRequest, DownloadRecentVehicleInspectionResponse>(CreateInvokeInfo("DownloadRecentVehicleInspection"), request);
    }

    private DownloadRecentTrailerInspectionResponse DownloadRecentTrailerInspection(DownloadRecentTrailerInspectionRequest request)
    {
        return base.Invoke<DownloadRecentTrailerInspectionRequest, DownloadRecentTrailerInspectionResponse>(CreateInvokeInfo("DownloadRecentTrailerInspection"), request);
    }

    private SubmitLogsResponse SubmitLogs(SubmitLogsRequest request)
    {
        return base.Invoke<SubmitLogsRequest, SubmitLogsResponse>(CreateInvokeInfo("SubmitLogs"), request);
    }

    private SubmitUnassignedDrivingPeriodsResponse SubmitUnassignedDrivingPeriods(SubmitUnassignedDrivingPeriodsRequest request)
    {
        return base.Invoke<SubmitUnassignedDrivingPeriodsRequest, SubmitUnassignedDrivingPeriodsResponse>(CreateInvokeInfo("SubmitUnassignedDrivingPeriods"), request);
    }

    private SubmitUnassignedEobrFailurePeriodsResponse SubmitUnassignedEobrFailurePeriods(SubmitUnassignedEobrFailurePeriodsRequest request)
    {
        return base.Invoke<SubmitUnassignedEobrFailurePeriodsRequest, SubmitUnassignedEobrFailurePeriodsResponse>(CreateInvokeInfo("SubmitUnassignedEobrFailurePeriods"), request);
    }

    private SubmitEobrConfigurationResponse SubmitEobrConfiguration(SubmitEobrConfigurationRequest request)
    {
        return base.Invoke<SubmitEobrConfigurationRequest, SubmitEobrConfigurationResponse>(CreateInvokeInfo("SubmitEobrConfiguration"), request);
    }

    private SubmitRoutePositionsResponse SubmitRoutePositions(SubmitRoutePositionsRequest request)
    {
        return base.Invoke<SubmitRoutePositionsRequest, SubmitRoutePositionsResponse>(CreateInvokeInfo("SubmitRoutePositions"), request);
    }

    private SubmitFuelPurchasesResponse SubmitFuelPurchases(SubmitFuelPurchasesRequest request)
    {
        return base.Invoke<SubmitFuelPurchasesRequest, SubmitFuelPurchasesResponse>(CreateInvokeInfo("SubmitFuelPurchases"), request);
    }

    private InitiateFileUploadResponse InitiateFileUpload(InitiateFileUploadRequest request)
    {
        return base.Invoke<InitiateFileUploadRequest, InitiateFileUploadResponse>(CreateInvokeInfo("InitiateFileUpload"), request);
    }

    private UploadFileResponse UploadFile(UploadFileRequest request)
    {
        return base.Invoke<UploadFileRequest, UploadFileResponse>(CreateInvokeInfo("UploadFile"), request);
    }

    private SubmitEngineRecordsResponse SubmitEngineRecords(SubmitEngineRecordsRequest request)
    {
        return base.Invoke<SubmitEngineRecordsRequest, SubmitEngineRecordsResponse>(CreateInvokeInfo("SubmitEngineRecords"), request);
    }

    private ReverseGeocodeResponse ReverseGeocode(ReverseGeocodeRequest request)
    {
        return base.Invoke<ReverseGeocodeRequest, ReverseGeocodeResponse>(CreateInvokeInfo("ReverseGeocode"), request);
    }

    private SubmitDriverHoursAvailableSummariesResponse SubmitDriverHoursAvailableSummaries(SubmitDriverHoursAvailableSummariesRequest request)
    {
        return base.Invoke<SubmitDriverHoursAvailableSummariesRequest, SubmitDriverHoursAvailableSummariesResponse>(CreateInvokeInfo("SubmitDriverHoursAvailableSummaries"), request);
    }

    private SubmitVehicleInspectionsResponse SubmitVehicleInspections(SubmitVehicleInspectionsRequest request)
    {
        return base.Invoke<SubmitVehicleInspectionsRequest, SubmitVehicleInspectionsResponse>(CreateInvokeInfo("SubmitVehicleInspections"), request);
    }

    private ChangePasswordResponse ChangePassword(ChangePasswordRequest request)
    {
        return base.Invoke<ChangePasswordRequest, ChangePasswordResponse>(CreateInvokeInfo("ChangePassword"), request);
    }

    private EmployeeNameForCodeResponse EmployeeNameForCode(EmployeeNameForCodeRequest request)
    {
        return base.Invoke<EmployeeNameForCodeRequest, EmployeeNameForCodeResponse>(CreateInvokeInfo("EmployeeNameForCode"), request);
    }

    private GetDMOTimeResponse GetDMOTime(GetDMOTimeRequest request)
    {
        return base.Invoke<GetDMOTimeRequest, GetDMOTimeResponse>(CreateInvokeInfo("GetDMOTime"), request);
    }

    private DownloadLogCheckerComplianceDatesResponse DownloadLogCheckerComplianceDates(DownloadLogCheckerComplianceDatesRequest request)
    {
        return base.Invoke<DownloadLogCheckerComplianceDatesRequest, DownloadLogCheckerComplianceDatesResponse>(CreateInvokeInfo("DownloadLogCheckerComplianceDates"), request);
    }

    private void addProtectionRequirements(Binding binding)
    {
        if (!IsSecureMessageBinding(binding))
        {
            return;
        }

        ChannelProtectionRequirements requirements = new ChannelProtectionRequirements();

        foreach (string operation in ProtectedOperations)
        {
            ApplyProtection(ActionNamespace + operation, requirements.IncomingSignatureParts, true);
            ApplyProtection(ActionNamespace + operation, requirements.IncomingEncryptionParts, true);
        }

        if (binding.MessageVersion.Addressing == AddressingVersion.None)
        {
            ApplyProtection("*", requirements.OutgoingSignatureParts, true);
            ApplyProtection("*", requirements.OutgoingEncryptionParts, true);
        }
        else
        {
            foreach (string operation in ProtectedOperations)
            {
                ApplyProtection(ActionNamespace + operation + "Response", requirements.OutgoingSignatureParts, true);
                ApplyProtection(ActionNamespace + operation + "Response", requirements.OutgoingEncryptionParts, true);
            }
        }

        base.Parameters.Add(requirements);
    }
}
