namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Request
{
  /// <summary>
  /// Request Object Types
  /// </summary>
  internal enum RequestTypes
  {
    /// <summary>
    /// GetCurrentUser request
    /// </summary>
    GetCurrentUser,

    /// <summary>
    /// CreateSessionByCredentials request
    /// </summary>
    CreateSessionByCredentials,

    /// <summary>
    /// User changed Notification
    /// </summary>
    RegisterForUserChange,

    /// <summary>
    /// Logout request
    /// </summary>
    Logout,

    /// <summary>
    /// TriggerChangeUser
    /// </summary>
    TriggerChangeUser
  }
}
