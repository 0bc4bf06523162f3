namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Common
{
  /// <summary>
  /// Class which represents the operation result enumeration
  /// </summary>
  internal enum Result
  {
    /// <summary>
    /// The AuthenticationFailed.
    /// </summary>
    AuthenticationFailed,

    /// <summary>
    /// The Operation Success.
    /// </summary>
    Success,

    /// <summary>
    /// The operation Failed.
    /// </summary>
    Failed,

    /// <summary>
    /// The PasswordExpired.
    /// </summary>
    PasswordExpired,

    /// <summary>
    /// The Unlocked.
    /// </summary>
    Unlocked,

    /// <summary>
    /// No session user is available.
    /// </summary>
    NoSession,

    /// <summary>
    /// Password is empty thus no session is created.
    /// </summary>
    BadParameter,

    /// <summary>
    /// User has been locked
    /// </summary>
    UserLocked,

    /// <summary>
    /// Checks if a user is forced to change a password
    /// </summary>
    UserMustChangePassword,

    /// <summary>
    /// Other error which cannot be mapped to one of the concrete error codes.
    /// </summary>
    Error,
  }
}
