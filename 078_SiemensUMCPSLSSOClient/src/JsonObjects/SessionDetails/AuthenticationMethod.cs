using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.JsonObjects.SessionDetails
{
  /// <summary>
  /// Describes the authentication method in UMC. Password, Integrated Windows Authentication,
  /// flexAuth and PKI authentication methods.
  /// </summary>
  internal enum AuthenticationMethod
  {
    /// <summary>
    /// Password authentication method.
    /// </summary>
    [EnumMember(Value = @"pwd")]
    Password,

    /// <summary>
    /// Integrated Windows Authentication method.
    /// </summary>
    [EnumMember(Value = @"iwa")]
    IntegratedWindowsAuthentication,

    /// <summary>
    /// flexAuth authentication method.
    /// </summary>
    [EnumMember(Value = @"flexauth")]
    FlexibleAuthentication,

    /// <summary>
    /// PKI authentication method.
    /// </summary>
    [EnumMember(Value = @"pki")]
    PublicKeyInfrastructure,
  }
}
