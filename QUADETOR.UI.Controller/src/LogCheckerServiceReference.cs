using System;


[System.Xml.Serialization.XmlRootAttribute(ElementName="IsAuthenticated", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class IsAuthenticatedRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string username;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=1)]
    public string password;
    
    public IsAuthenticatedRequest() {
    }
    
    public IsAuthenticatedRequest(string username, string password) {
        this.username = username;
        this.password = password;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="IsAuthenticatedResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class IsAuthenticatedResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.AuthenticationInfo IsAuthenticatedResult;
    
    public IsAuthenticatedResponse() {
    }
    
    public IsAuthenticatedResponse(QUADETOR.Shared.ProxyData.AuthenticationInfo IsAuthenticatedResult) {
        this.IsAuthenticatedResult = IsAuthenticatedResult;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLogsInDateRange", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadLogsInDateRangeRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public System.DateTime startDate;
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=1)]
    public System.DateTime endDate;
    
    public DownloadLogsInDateRangeRequest() {
    }
    
    public DownloadLogsInDateRangeRequest(System.DateTime startDate, System.DateTime endDate) {
        this.startDate = startDate;
        this.endDate = endDate;
    }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLogsInDateRangeResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class DownloadLogsInDateRangeResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EmployeeLogList DownloadLogsInDateRangeResult;
    
    public DownloadLogsInDateRangeResponse() {
    }
    
    public DownloadLogsInDateRangeResponse(QUADETOR.Shared.ProxyData.EmployeeLogList DownloadLogsInDateRangeResult) {
        this.DownloadLogsInDateRangeResult = DownloadLogsInDateRangeResult;
    }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadEmployeeRuleSettings", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadEmployeeRuleSettingsRequest {
    
    public DownloadEmployeeRuleSettingsRequest() {
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadEmployeeRuleSettingsResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadEmployeeRuleSettingsResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EmployeeRule DownloadEmployeeRuleSettingsResult;
    
    public DownloadEmployeeRuleSettingsResponse() {
    }
    
    public DownloadEmployeeRuleSettingsResponse(QUADETOR.Shared.ProxyData.EmployeeRule DownloadEmployeeRuleSettingsResult) {
        this.DownloadEmployeeRuleSettingsResult = DownloadEmployeeRuleSettingsResult;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLocationCodes", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadLocationCodesRequest {
    
    public DownloadLocationCodesRequest() {
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadLocationCodesResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class DownloadLocationCodesResponse {
    
    [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.datacontract.org/2004/07/QUADETOR.Shared.ProxyData")]
    public QUADETOR.Shared.ProxyData.LocationCode[] DownloadLocationCodesResult;
    
    public DownloadLocationCodesResponse() {
    }
    
    public DownloadLocationCodesResponse(QUADETOR.Shared.ProxyData.LocationCode[] DownloadLocationCodesResult) {
        this.DownloadLocationCodesResult = DownloadLocationCodesResult;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadEobrConfiguration", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class DownloadEobrConfigurationRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string eobrSerialNumber;
    
    public DownloadEobrConfigurationRequest() {
    }
    
    public DownloadEobrConfigurationRequest(string eobrSerialNumber) {
        this.eobrSerialNumber = eobrSerialNumber;
    }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadEobrConfigurationResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadEobrConfigurationResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.EobrConfiguration DownloadEobrConfigurationResult;
    
    public DownloadEobrConfigurationResponse() {
    }
    
    public DownloadEobrConfigurationResponse(QUADETOR.Shared.ProxyData.EobrConfiguration DownloadEobrConfigurationResult) {
        this.DownloadEobrConfigurationResult = DownloadEobrConfigurationResult;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadRecentVehicleInspection", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadRecentVehicleInspectionRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string eobrSerialNumber;
    
    public DownloadRecentVehicleInspectionRequest() {
    }
    
    public DownloadRecentVehicleInspectionRequest(string eobrSerialNumber) {
        this.eobrSerialNumber = eobrSerialNumber;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="DownloadRecentVehicleInspectionResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class DownloadRecentVehicleInspectionResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentVehicleInspectionResult;
    
    public DownloadRecentVehicleInspectionResponse() {
    }
    
    public DownloadRecentVehicleInspectionResponse(QUADETOR.Shared.ProxyData.VehicleInspection DownloadRecentVehicleInspectionResult) {
        this.DownloadRecentVehicleInspectionResult = DownloadRecentVehicleInspectionResult;
    }
}
