using System.Security;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.SafetyAdministration
{
  /// <summary>
  /// Sets, revokes and checks the offline safety program password.
  /// </summary>
  public interface ISafetyAdministrationLoader
  {
    /// <summary>
    /// Sets the Safety program password.
    /// </summary>
    /// <param name="newPassword">New Password</param>
    RecoverableException SetSafetyOfflineProgramPassword(SecureString newPassword);

    /// <summary>
    /// Revokes the Safety program password.
    /// </summary>
    /// <param name="currentPassword">Current Password</param>
    RecoverableException RevokeSafetyOfflineProgramPassword(SecureString currentPassword);

    /// <summary>
    /// Logins to safety program with the password.
    /// </summary>
    /// <param name="currentPassword">Current Password</param>
    RecoverableException LoginToSafetyOfflineProgram(SecureString currentPassword);

    /// <summary>
    /// Logs off from safety program.
    /// </summary>
    void LogoffFromSafetyOfflineProgram();
  }
}
