using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace QUADETOR.Services.AuthenticationLibrary
{
  /// <summary>
  /// Base of the generated service clients: sends one wrapped, XmlSerializer-formatted SOAP request per call over a
  /// request channel built from the binding, with the user's credentials as a header.
  /// </summary>
  public class CFClientBase<TChannel> where TChannel : class
  {
    #region Data Members

    private const string CredentialsNamespace = "http://www.fleetservices.example/Mobile/Services";

    private readonly Binding _binding;
    private readonly EndpointAddress _remoteAddress;
    private readonly BindingParameterCollection _parameters = new BindingParameterCollection();
    private readonly object _factoryLock = new object();
    private IChannelFactory<IRequestChannel> _factory;
    private QuadetorUserInfo _quadetorUserCredentials;

    private static readonly Dictionary<string, XmlSerializer> _serializers = new Dictionary<string, XmlSerializer>();

    #endregion

    /// <summary>
    /// Describes one operation: its action and how its messages are formatted.
    /// </summary>
    public class CFInvokeInfo
    {
      public string Action;
      public Type[] ExtraTypes;
      public bool RequestIsWrapped;
      public string ReplyAction;
      public bool ResponseIsWrapped;
    }

    protected CFClientBase(Binding binding, EndpointAddress remoteAddress)
    {
      if (binding == null)
      {
        throw new ArgumentNullException("binding");
      }
      if (remoteAddress == null)
      {
        throw new ArgumentNullException("remoteAddress");
      }

      // The channel factory is built on the first call: derived constructors add to Parameters after this one returns.
      _binding = binding;
      _remoteAddress = remoteAddress;
    }

    #region Properties

    /// <summary>
    /// Credentials sent as a header with every call; read at each call, because callers change them after construction.
    /// </summary>
    public QuadetorUserInfo QuadetorUserCredentials
    {
      get { return _quadetorUserCredentials; }
      set { _quadetorUserCredentials = value; }
    }

    protected BindingParameterCollection Parameters
    {
      get { return _parameters; }
    }

    #endregion

    #region Methods

    protected TResponse Invoke<TRequest, TResponse>(CFInvokeInfo info, TRequest request)
    {
      Message message = Message.CreateMessage(_binding.MessageVersion, info.Action, new RequestBodyWriter(GetSerializer(typeof(TRequest), info.ExtraTypes), request));

      QuadetorUserInfo credentials = _quadetorUserCredentials;
      if (credentials != null)
      {
        message.Headers.Add(new CredentialsHeader(credentials));
      }

      // One channel per call keeps concurrent callers (timers) apart.
      IRequestChannel channel = Factory.CreateChannel(_remoteAddress);
      Message reply;
      // Mono's channel completes the request through the caller's synchronization context; on a UI thread,
      // which is blocked here until the reply arrives, that never runs, so the call is made without it.
      SynchronizationContext context = SynchronizationContext.Current;
      SynchronizationContext.SetSynchronizationContext(null);
      try
      {
        channel.Open(_binding.OpenTimeout);
        reply = channel.Request(message, _binding.SendTimeout);
        channel.Close();
      }
      catch
      {
        channel.Abort();
        throw;
      }
      finally
      {
        SynchronizationContext.SetSynchronizationContext(context);
      }

      using (reply)
      {
        if (reply.IsFault)
        {
          MessageFault fault = MessageFault.CreateFault(reply, 65536);
          throw new CFFaultException(fault.Reason.GetMatchingTranslation().Text);
        }

        if (reply.IsEmpty)
        {
          return default(TResponse);
        }

        using (XmlDictionaryReader reader = reply.GetReaderAtBodyContents())
        {
          return (TResponse)GetSerializer(typeof(TResponse), info.ExtraTypes).Deserialize(reader);
        }
      }
    }

    protected static bool IsSecureMessageBinding(Binding binding)
    {
      return binding.CreateBindingElements().Find<SecurityBindingElement>() != null;
    }

    protected void ApplyProtection(string action, ScopedMessagePartSpecification parts, bool protection)
    {
      if (action == "*")
      {
        parts.AddParts(new MessagePartSpecification(protection));
      }
      else
      {
        parts.AddParts(new MessagePartSpecification(protection), action);
      }
    }

    private IChannelFactory<IRequestChannel> Factory
    {
      get
      {
        lock (_factoryLock)
        {
          if (_factory == null)
          {
            IChannelFactory<IRequestChannel> factory = _binding.BuildChannelFactory<IRequestChannel>(_parameters);
            factory.Open();
            _factory = factory;
          }
          return _factory;
        }
      }
    }

    private static XmlSerializer GetSerializer(Type type, Type[] extraTypes)
    {
      lock (_serializers)
      {
        XmlSerializer serializer;
        if (!_serializers.TryGetValue(type.AssemblyQualifiedName, out serializer))
        {
          serializer = new XmlSerializer(type, extraTypes ?? Type.EmptyTypes);
          _serializers[type.AssemblyQualifiedName] = serializer;
        }
        return serializer;
      }
    }

    #endregion

    /// <summary>
    /// Writes the request object as the message body: its root element is the operation element.
    /// </summary>
    private class RequestBodyWriter : BodyWriter
    {
      private readonly XmlSerializer _serializer;
      private readonly object _body;

      public RequestBodyWriter(XmlSerializer serializer, object body)
        : base(true)
      {
        _serializer = serializer;
        _body = body;
      }

      protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
      {
        _serializer.Serialize(writer, _body);
      }
    }

    /// <summary>
    /// The credentials header: one element per property that is set.
    /// </summary>
    private class CredentialsHeader : MessageHeader
    {
      private readonly QuadetorUserInfo _info;

      public CredentialsHeader(QuadetorUserInfo info)
      {
        _info = info;
      }

      public override string Name
      {
        get { return "QuadetorUserInfo"; }
      }

      public override string Namespace
      {
        get { return CredentialsNamespace; }
      }

      protected override void OnWriteHeaderContents(XmlDictionaryWriter writer, MessageVersion messageVersion)
      {
        WriteValue(writer, "CompanyName", _info.CompanyName);
        WriteValue(writer, "DmoUsername", _info.DmoUsername);
        WriteValue(writer, "DmoPassword", _info.DmoPassword);
        WriteValue(writer, "DmoEmployeeId", _info.DmoEmployeeId);
        WriteValue(writer, "QuadetorUsername", _info.QuadetorUsername);
        WriteValue(writer, "QuadetorPassword", _info.QuadetorPassword);
        WriteValue(writer, "QuadetorVersionNumber", _info.QuadetorVersionNumber);
      }

      private static void WriteValue(XmlDictionaryWriter writer, string name, string value)
      {
        if (value != null)
        {
          writer.WriteElementString(name, CredentialsNamespace, value);
        }
      }
    }
  }
}
