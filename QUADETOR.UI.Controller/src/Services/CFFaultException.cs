using System;
using System.ServiceModel;

namespace QUADETOR.Services.AuthenticationLibrary
{
  /// <summary>
  /// A SOAP fault returned by a service; ErrorMessage is the fault's reason text.
  /// </summary>
  public class CFFaultException : CommunicationException
  {
    private readonly string _errorMessage;

    public CFFaultException(string errorMessage)
      : base(errorMessage)
    {
      _errorMessage = errorMessage;
    }

    public string ErrorMessage
    {
      get { return _errorMessage; }
    }
  }
}
