using System;
using System.Globalization;

namespace Siemens.UMC.PSLSSO.Client.Interfaces
{
  /// <summary>
  /// Desktop SSO application, encapsulating IPC/TCP communication and provides methods for
  /// common desktop SSO usage.
  /// </summary>
  public interface IDesktopSsoApplication : IDisposable
  {
    /// <summary>Returns the currently logged on session user via the operator interface.
    ///  If there is no session, the return value is null.</summary>
    /// <returns>the current session as IDesktopSsoSessionInfo, or null</returns>
    /// <exception cref="DesktopSsoException">the logon- and logout method itself
    /// returns a DesktopSsoException</exception>
    IDesktopSsoSessionInfo GetCurrentUser();

    /// <summary>The currently logged on session user is logged out.</summary>
    /// <exception cref="DesktopSsoException">the logon- and logout method itself
    /// returns a DesktopSsoException</exception>
    void Logout();

    /// <summary>To trigger the change User, EITHER, a reset of the user or a user will be passed</summary>
    /// <param name="cultureInfo"></param>
    void TriggerChangeUser(CultureInfo cultureInfo, string userName);

    /// <summary>To trigger the change User, EITHER, a reset of the user or a user will be passed</summary>
    /// <param name="cultureInfo"></param>
    void TriggerChangeUser(CultureInfo cultureInfo);

    /// <summary>
    /// Notification when the session user has changed.
    /// </summary>
    event EventHandler SessionUserChanged;

    /// <summary>
    /// Notification when the log on has been aborted.
    /// </summary>
    event EventHandler ChangeUserUiAborted;
  }
}
