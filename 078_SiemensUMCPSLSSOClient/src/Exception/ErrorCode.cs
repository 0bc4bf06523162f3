namespace Siemens.UMC.PSLSSO.Client.Exception
{
  /// <summary>
  /// all possible PSLSSO error codes, inherited from the THA,
  /// don't change these error codes because this is an exported API
  /// </summary>
  public enum ErrorCode
  {
    /// <summary>No session user is available</summary>
    NoSession,

    /// <summary>connection to pipe failed: file not found</summary>
    NoConnection,

    /// <summary>No PSLSSO answer within the timeout interval</summary>
    NoResponse,

    /// <summary>connection to pipe failed: pipe has been closed or disposed</summary>
    PipeBroken,

    /// <summary>Bad Login: Password is empty or wrong syntax</summary>
    BadParameter,

    /// <summary>Logon-Result: Account is locked</summary>
    UserLocked,

    /// <summary>Logon-Result: Password expired - user has to change password</summary>
    PasswordExpired,

    /// <summary>Logon-Result: User must change password</summary>
    UserMustChangePassword,

    /// <summary>Logon-Result: Authentication failed username or password wrong</summary>
    AuthenticationFailed,

    /// <summary>Logon-Result: Any other logon login failure</summary>
    Error,

    /// <summary>EventMgrOnly: either access to this method is denied or the user
    /// with which PSLSSO is running does not have the permitted user rights.</summary>
    UnauthorizedAccess,

    /// <summary>Server Operation Result: Operation failed</summary>
    OperationFailed,
  }
}
