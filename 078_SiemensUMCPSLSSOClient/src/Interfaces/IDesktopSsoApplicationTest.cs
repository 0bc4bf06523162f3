using System;
using System.Security;

namespace Siemens.UMC.PSLSSO.Client.Interfaces
{
  /// <summary>
  /// Schnittstelle zum Testen der desktopSSO-Komonente
  /// </summary>
  public interface IDesktopSsoApplicationTest : IDisposable
  {
    /// <summary>
    /// A login is performed with the specified user name and password.
    /// </summary>
    /// <param name="userName">Login name of the user.</param>
    /// <param name="password">The password </param>
    /// <exception cref="DesktopSsoException">anything happend during login or logout</exception>
    void CreateSessionByCredentials(string userName, SecureString password);
  }
}
