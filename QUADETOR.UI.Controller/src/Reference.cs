using System;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="GetCompanyConfig", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class GetCompanyConfigRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string accessCode;
    
    public GetCompanyConfigRequest() {
    }
    
    public GetCompanyConfigRequest(string accessCode) {
        this.accessCode = accessCode;
    }
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="GetCompanyConfigResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
public class GetCompanyConfigResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.CompanyConfigSettings GetCompanyConfigResult;
    
    public GetCompanyConfigResponse() {
    }
    
    public GetCompanyConfigResponse(QUADETOR.Shared.ProxyData.CompanyConfigSettings GetCompanyConfigResult) {
        this.GetCompanyConfigResult = GetCompanyConfigResult;
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Xml.Serialization.XmlRootAttribute(ElementName="CheckForUpdates", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class CheckForUpdatesRequest {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public string applicationName;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=1)]
    public string platform;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=2)]
    public string architecture;
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=3)]
    public string versionNumber;
    
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", Order=4)]
    public bool autoUpdateEnabled;
    
    public CheckForUpdatesRequest() {
    }
    
    public CheckForUpdatesRequest(string applicationName, string platform, string architecture, string versionNumber, bool autoUpdateEnabled) {
        this.applicationName = applicationName;
        this.platform = platform;
        this.architecture = architecture;
        this.versionNumber = versionNumber;
        this.autoUpdateEnabled = autoUpdateEnabled;
    }
}

[System.Xml.Serialization.XmlRootAttribute(ElementName="CheckForUpdatesResponse", Namespace="http://www.fleetservices.example/Mobile/Services")]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
public class CheckForUpdatesResponse {
    
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Namespace="http://www.fleetservices.example/Mobile/Services", Order=0)]
    public QUADETOR.Shared.ProxyData.ApplicationUpdateInfo CheckForUpdatesResult;
    
    public CheckForUpdatesResponse() {
    }
    
    public CheckForUpdatesResponse(QUADETOR.Shared.ProxyData.ApplicationUpdateInfo CheckForUpdatesResult) {
        this.CheckForUpdatesResult = CheckForUpdatesResult;
    }
}

/// <summary>
/// Activation and application update service contract
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="http://www.fleetservices.example/Mobile/Services", ConfigurationName="IQuadetorActivationService")]
public interface IQuadetorActivationService {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfig", ReplyAction="http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfigResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(QUADETOR.Shared.ProxyData.ProxyBase))]
    QUADETOR.Shared.ProxyData.CompanyConfigSettings GetCompanyConfig(string accessCode);
    
    [System.ServiceModel.OperationContractAttribute(Action="http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdates", ReplyAction="http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdatesResponse")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(QUADETOR.Shared.ProxyData.ProxyBase))]
    QUADETOR.Shared.ProxyData.ApplicationUpdateInfo CheckForUpdates(string applicationName, string platform, string architecture, string versionNumber, bool autoUpdateEnabled);
}

[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class QuadetorActivationServiceClient : QUADETOR.Services.AuthenticationLibrary.CFClientBase<IQuadetorActivationService>, IQuadetorActivationService {
    
    /// <summary>
    /// Initializes a new instance of the <see cref="QuadetorActivationServiceClient"/> class.
    /// </summary>
    public QuadetorActivationServiceClient() : 
            this(QuadetorActivationServiceClient.CreateDefaultBinding(), QuadetorActivationServiceClient.EndpointAddress) {
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="QuadetorActivationServiceClient"/> class.
    /// </summary>
    /// <param name="binding">The binding to use.</param>
    /// <param name="remoteAddress">The address of the service endpoint.</param>
    public QuadetorActivationServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
        addProtectionRequirements(binding);
    }
    
    private GetCompanyConfigResponse GetCompanyConfig(GetCompanyConfigRequest request) {
        QUADETOR.Services.AuthenticationLibrary.CFClientBase<IQuadetorActivationService>.CFInvokeInfo invokeInfo = new QUADETOR.Services.AuthenticationLibrary.CFClientBase<IQuadetorActivationService>.CFInvokeInfo();
        invokeInfo.Action = "http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfig";
        invokeInfo.ExtraTypes = new System.Type[] {
                typeof(QUADETOR.Shared.ProxyData.ProxyBase)};
        invokeInfo.RequestIsWrapped = true;
        invokeInfo.ReplyAction = "http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfigResponse";
        invokeInfo.ResponseIsWrapped = true;
        GetCompanyConfigResponse retVal = base.Invoke<GetCompanyConfigRequest, GetCompanyConfigResponse>(invokeInfo, request);
        return retVal;
        }
    
    public QUADETOR.Shared.ProxyData.CompanyConfigSettings GetCompanyConfig(string accessCode) {
        GetCompanyConfigRequest inValue = new GetCompanyConfigRequest();
        inValue.accessCode = accessCode;
        GetCompanyConfigResponse retVal = @GetCompanyConfig(inValue);
        return retVal.GetCompanyConfigResult;
    }
    
    private CheckForUpdatesResponse CheckForUpdates(CheckForUpdatesRequest request) {
        QUADETOR.Services.AuthenticationLibrary.CFClientBase<IQuadetorActivationService>.CFInvokeInfo invokeInfo = new QUADETOR.Services.AuthenticationLibrary.CFClientBase<IQuadetorActivationService>.CFInvokeInfo();
        invokeInfo.Action = "http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdates";
        invokeInfo.ExtraTypes = new System.Type[] {
                typeof(QUADETOR.Shared.ProxyData.ProxyBase)};
        invokeInfo.RequestIsWrapped = true;
        invokeInfo.ReplyAction = "http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdatesResponse";
        invokeInfo.ResponseIsWrapped = true;
        CheckForUpdatesResponse retVal = base.Invoke<CheckForUpdatesRequest, CheckForUpdatesResponse>(invokeInfo, request);
        return retVal;
        }
    
    public QUADETOR.Shared.ProxyData.ApplicationUpdateInfo CheckForUpdates(string applicationName, string platform, string architecture, string versionNumber, bool autoUpdateEnabled) {
        CheckForUpdatesRequest inValue = new CheckForUpdatesRequest();
        inValue.applicationName = applicationName;
        inValue.platform = platform;
        inValue.architecture = architecture;
        inValue.versionNumber = versionNumber;
        inValue.autoUpdateEnabled = autoUpdateEnabled;
        CheckForUpdatesResponse retVal = @CheckForUpdates(inValue);
        return retVal.CheckForUpdatesResult;
    }
    
    public static System.ServiceModel.Channels.Binding CreateDefaultBinding()
    {
        System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
        result.Elements.Add(new System.ServiceModel.Channels.TextMessageEncodingBindingElement(System.ServiceModel.Channels.MessageVersion.Soap11, System.Text.Encoding.UTF8));
        result.Elements.Add(new System.ServiceModel.Channels.HttpTransportBindingElement());
        return result;
    }
    
    private void addProtectionRequirements(System.ServiceModel.Channels.Binding binding) {
        if (!IsSecureMessageBinding(binding))
        {
            return;
        }
        System.ServiceModel.Security.ChannelProtectionRequirements requirements = new System.ServiceModel.Security.ChannelProtectionRequirements();
        ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfig", requirements.IncomingSignatureParts, true);
        ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfig", requirements.IncomingEncryptionParts, true);
        ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdates", requirements.IncomingSignatureParts, true);
        ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdates", requirements.IncomingEncryptionParts, true);
        if (binding.MessageVersion.Addressing == System.ServiceModel.Channels.AddressingVersion.None) {
            ApplyProtection("*", requirements.OutgoingSignatureParts, true);
            ApplyProtection("*", requirements.OutgoingEncryptionParts, true);
        }
        else {
            ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfigResp" +
                    "onse", requirements.OutgoingSignatureParts, true);
            ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/GetCompanyConfigResp" +
                    "onse", requirements.OutgoingEncryptionParts, true);
            ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdatesRespo" +
                    "nse", requirements.OutgoingSignatureParts, true);
            ApplyProtection("http://www.fleetservices.example/Mobile/Services/IQuadetorActivationService/CheckForUpdatesRespo" +
                    "nse", requirements.OutgoingEncryptionParts, true);
        }
        this.Parameters.Add(requirements);
    }
    
    /// <summary>
    /// The default address of the activation service endpoint.
    /// </summary>
    public static System.ServiceModel.EndpointAddress EndpointAddress = new System.ServiceModel.EndpointAddress("http://activation.example/QUADETORServices/ActivationService.svc");
}
