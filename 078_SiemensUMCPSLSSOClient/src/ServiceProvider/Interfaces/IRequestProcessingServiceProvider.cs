namespace Siemens.UMC.PSLSSO.Client.ServiceProvider.Interfaces
{
  using Siemens.UMC.PSLSSO.Client.Interfaces;
  using Siemens.UMC.PSLSSO.Client.JsonObjects.Common;
  using Siemens.UMC.PSLSSO.Client.JsonObjects.Response;
  using System;
  using System.Globalization;
  using System.Security;

  /// <summary>
  /// Provides request processing service.
  /// </summary>
  internal interface IRequestProcessingServiceProvider : IDisposable
  {
    /// <summary>
    /// Session had been changed event.
    /// </summary>
    event EventHandler SessionChanged;

    /// <summary>
    /// Login attempt has been aborted event.
    /// </summary>
    event EventHandler LogonAborted;

    /// <summary>
    /// Creates a session.
    /// </summary>
    /// <param name="userName">user name</param>
    /// <param name="password">password</param>
    /// <returns>User Authentication status</returns>
    Result CreateSession(string userName, SecureString password);

    /// <summary>
    /// Logout of session.
    /// </summary>
    void Logout();

    /// <summary>
    /// Gets the current user.
    /// </summary>
    /// <returns>Current User</returns>
    IDesktopSsoSessionInfo GetCurrentUser();

    /// <summary>
    /// Sends "TriggerChangeUser" request
    /// </summary>
    /// <param name="cultureInfo"></param>
    /// <returns>UMC result</returns>
    Result TriggerChangeUser(CultureInfo cultureInfo, string userName);

    /// <summary>
    /// Sends "TriggerChangeUser" request
    /// </summary>
    /// <param name="cultureInfo"></param>
    /// <returns>UMC result</returns>
    Result TriggerChangeUser(CultureInfo cultureInfo);
  }
}
