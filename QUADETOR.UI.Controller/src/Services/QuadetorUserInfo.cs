using System;

namespace QUADETOR.Services.AuthenticationLibrary
{
  /// <summary>
  /// Company and user credentials sent with every log service call.
  /// </summary>
  public class QuadetorUserInfo
  {
    public string CompanyName { get; set; }
    public string DmoUsername { get; set; }
    public string DmoPassword { get; set; }
    public string DmoEmployeeId { get; set; }
    public string QuadetorUsername { get; set; }
    public string QuadetorPassword { get; set; }
    public string QuadetorVersionNumber { get; set; }
  }
}
