/*
 * Base for the UI controllers, giving each one a static state dictionary keyed by StateConsts. The
 * dictionary holds the current user, the logged-in user list, the designated driver and a cached
 * log-checker service proxy. Because it is static, every controller instance sees values stored by
 * any other, which is how a newly created controller picks up the current user. The class also
 * builds the SOAP service proxies, updates the cached proxy's credentials and handles exceptions
 * by logging and rethrowing.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.Shared.ProxyData;
using QUADETOR.UI.Controller;
using QUADETOR.UI.Controller.Configuration;
using QUADETOR.UI.Controller.DataAccess;
using System.Collections.Generic;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using System.Text;
using QUADETOR.EOBR;
using QUADETOR.UI.Controller.Utility;

namespace QUADETOR.UI.Controller.Share
{
  public class ControllerBase : IDisposable
  {
    #region Data Members

    /// <summary>
    /// One-minute default send timeout, applied only when the log-checker proxy is first built.
    /// </summary>
    private TimeSpan _sendTimeout = new TimeSpan(0, 1, 0);
    /// <summary>
    /// Static, so it is shared by every controller instance; the State property creates it on first
    /// use.
    /// </summary>
    private static Dictionary<StateConsts, object> _state;

    #endregion

    #region Methods
    #region Interface Implementation & Overriding
    public virtual void Dispose()
    {
    }

    #endregion

    private Dictionary<StateConsts, object> State
    {
      get
      {
        if(_state == null)
        {
          _state = new Dictionary<StateConsts, object>();
        }

        return _state;
      }
    }

    /// <summary>
    /// Overwrites any existing value for the key.
    /// </summary>
    protected void AddToState(StateConsts key, object value)
    {
      State[key] = value;
    }

    protected object FetchFromState(StateConsts key)
    {
      // A missing key gives null, which getters such as CurrentUser pass straight to callers.
      if(State.ContainsKey(key))
      {
        return State[key];
      }

      return null;
    }

    /// <summary>
    /// Logs, then rethrows the same exception, so the caller's code after this call does not run.
    /// </summary>
    protected void HandleException(Exception excp)
    {
      ErrorLog.RecordException(excp);
      throw excp;
    }

    /// <summary>
    /// Chosen when the static type is CFFaultException. It prefers the service's ErrorMessage,
    /// falls back to Message when that is null or empty, and throws an ApplicationException with
    /// that text after logging.
    /// </summary>
    protected void HandleException(CFFaultException webServiceExc)
    {
      string message = webServiceExc.ErrorMessage;

      if(String.IsNullOrEmpty(message))
      {
        message = webServiceExc.Message;
      }

      ErrorLog.RecordException(webServiceExc);
      throw new ApplicationException(message);
    }

    #endregion

    #region Properties

    public TimeSpan BindingSendTimeout
    {
      get { return _sendTimeout; }
      set { _sendTimeout = value; }
    }

    public LogCheckerServiceClient LogCheckerWebService
    {
      get
      {
        // The proxy is built once and cached in shared state. Later changes to BindingSendTimeout
        // or company settings reach it only through the credential update methods.
        LogCheckerServiceClient proxyObj = (LogCheckerServiceClient)FetchFromState(StateConsts.QUADETORWebService);

        if(proxyObj == null)
        {
          EndpointAddress webServiceAddr = new EndpointAddress(QUADETOR.UI.Controller.Configuration.Globals.AppSettings.QuadetorWebServiceUrl);

          CustomBinding customBinding = new CustomBinding();
          customBinding.SendTimeout = BindingSendTimeout;
          customBinding.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8));

          // HTTPS or HTTP transport is chosen from the URL scheme, compared case-insensitively
          // through ToUpper.
          if (webServiceAddr.Uri.Scheme.ToUpper() == "HTTPS")
          {
            HttpsTransportBindingElement httpsTransport = new HttpsTransportBindingElement();
            // Both transports limit received messages to 150000 bytes.
            httpsTransport.MaxReceivedMessageSize = 150000;
            customBinding.Elements.Add(httpsTransport);
          }
          else
          {
            HttpTransportBindingElement httpTransport = new HttpTransportBindingElement();
            httpTransport.MaxReceivedMessageSize = 150000;
            customBinding.Elements.Add(httpTransport);
          }

          QuadetorUserInfo credentials = new QuadetorUserInfo();
          // Without company settings, the company fields stay unset and only the version is filled
          // in.
          if (Globals.CompanyConfigSettings != null)
          {
            credentials.CompanyName = Globals.CompanyConfigSettings.DmoCompanyName;
            credentials.DmoUsername = Globals.CompanyConfigSettings.DmoUsername;
            credentials.DmoPassword = Globals.CompanyConfigSettings.DmoPasswordEncrypt;
          }

          credentials.QuadetorVersionNumber = ProxyBase.Version.ToString();

          proxyObj = new LogCheckerServiceClient(customBinding, webServiceAddr);

          proxyObj.QuadetorUserCredentials = credentials;

          AddToState(StateConsts.QUADETORWebService, proxyObj);
        }

        return proxyObj;
      }
      // Private setter that stores the proxy back into shared state under the same key.
      private set
      {
        AddToState(StateConsts.QUADETORWebService, value);
      }
    }

    public QuadetorActivationServiceClient QuadetorActivationWebService
    {
      get
      {
        // Unlike the log-checker proxy, a new activation proxy is built on every access, with no
        // send timeout or message size set.
        EndpointAddress webServiceAddr = new EndpointAddress(QUADETOR.UI.Controller.Configuration.Globals.AppSettings.QuadetorActivationUrl);

        CustomBinding customBinding = new CustomBinding();
        customBinding.Elements.Add(new TextMessageEncodingBindingElement(MessageVersion.Soap11, Encoding.UTF8));

        if(webServiceAddr.Uri.Scheme.ToUpper() == "HTTPS")
        {
          customBinding.Elements.Add(new HttpsTransportBindingElement());
        }
        else
        {
          customBinding.Elements.Add(new HttpTransportBindingElement());
        }

        QuadetorActivationServiceClient proxyObj = new QuadetorActivationServiceClient(customBinding, webServiceAddr);
        return proxyObj;
      }
    }

    protected void UpdateLogCheckerWebServiceCredentials(LoginCredentials credentials)
    {
      // Reading the property creates and caches the proxy if needed, even when credentials is
      // null.
      LogCheckerServiceClient proxy = LogCheckerWebService;
      if (credentials != null)
      {
        // Changes the credentials object of the cached proxy in place.
        proxy.QuadetorUserCredentials.QuadetorUsername = credentials.Username;
        proxy.QuadetorUserCredentials.QuadetorPassword = credentials.Password;
        proxy.QuadetorUserCredentials.DmoEmployeeId = credentials.EmployeeId;

        // Update all the proxies in our cache that may be carrying the old credentials
        LogCheckerWebService = proxy;

        // Needs CurrentUser to be set, since it receives the same credentials object.
        CurrentUser.Credentials = credentials;        
      }
    }

    protected void UpdateLogCheckerWebServiceCredentials(CompanyConfigSettings settings)
    {
      LogCheckerServiceClient proxy = LogCheckerWebService;
      if (settings != null)
      {
        proxy.QuadetorUserCredentials.DmoUsername = settings.DmoUsername;
        proxy.QuadetorUserCredentials.DmoPassword = settings.DmoPasswordEncrypt;
        proxy.QuadetorUserCredentials.CompanyName = settings.DmoCompanyName;

        // Update all the proxies in our cache that may be carrying the old credentials
        LogCheckerWebService = proxy;
      }
    }

    public User CurrentUser
    {
      get
      {
        User usr = (User)FetchFromState(StateConsts.CurrentUser);
        return usr;
      }
      set
      {
        AddToState(StateConsts.CurrentUser, value);
      }
    }

    public List<User> LoggedInUserList
    {
      get
      {
        List<User> lst = (List<User>)FetchFromState(StateConsts.UserList);
        if (lst == null)
        {
          // An empty list is stored on first access, so items callers add persist in shared state.
          lst = new List<User>();
          LoggedInUserList = lst;
        }

        return lst;
      }
      set
      {
        AddToState(StateConsts.UserList, value);
      }
    }

    protected void SwitchUserContext(User usr)
    {
      // CurrentUser must be stored first, because the new LogEntryController reads it from the
      // shared state.
      CurrentUser = usr;
      LogEntryController ctrl = new LogEntryController();
      ctrl.SwitchUserContext();
    }

    public User CurrentDesignatedDriver
    {
      get
      {
        User usr = (User)FetchFromState(StateConsts.CurrentDesignatedDriver);
        return usr;
      }
      set
      {
        AddToState(StateConsts.CurrentDesignatedDriver, value);
      }
    }

    public bool IsNetworkAvailable
    {
      get
      {
        bool connected = NetworkUtilities.IsConnected();

        // When not connected, a connection test is tried, and connectivity is checked again only
        // if that test reports success; otherwise the result is false.
        if (!connected)
        {
          bool usbConnect = NetworkUtilities.TestConnectionToDMO();
          if (usbConnect)
          {
            connected = NetworkUtilities.IsConnected();
          }
        }

        return connected;
      }
    }

    public DateTime CurrentClockHomeTerminalTime
    {
      get
      {
        // Computed afresh from CurrentUser on each access.
        DateTime homeTerminalNow = ClockUtilities.CurrentHomeTerminalTime(CurrentUser);

        return homeTerminalNow;
      }
    }

    #endregion
  }
}
