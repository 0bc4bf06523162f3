namespace Siemens.UMC.PSLSSO.Client.JsonObjects.Response
{
  /// <summary>
  /// Class which representes the different response Types for Json based communication with PSLSSO
  /// </summary>
  internal enum ResponseType
  {
    /// <summary>
    /// Logout response type
    /// </summary>
    logoutResponse,

    /// <summary>
    /// GetCurrentUser response type
    /// </summary>
    getCurrentUserResponse,

    /// <summary>
    /// RegisterForUserChange response type
    /// </summary>
    registerForUserChangeResponse,

    /// <summary>
    /// CreateSessionByCredentials response type
    /// </summary>
    CreateSessionByCredentialsResponse,

    /// <summary>
    /// currentUser response type * unused *
    /// </summary>
    CurrentUser,

    /// <summary>
    /// TriggerChangeUser
    /// </summary>
    triggerChangeUserResponse
  }
}
