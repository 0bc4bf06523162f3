using System.Security;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Security
{
  /// <summary>
  /// Password operations on a safety CPU; all of them are skipped when a filter program is in the
  /// CPU, and CreatePasswordType then returns null.
  /// </summary>
  public interface IFailsafePassword
  {
    /// <summary>
    /// Create a new Password or Plus-Password. In case of a Plus-Password, old versions of efa2 revoke the password first
    /// but new versions are able to change the password directly without prior revoking.
    /// Does nothing, if a filterprogram is in the CPU.
    /// </summary>
    /// <param name="fCpu">The safety CPU, where to create password</param>
    /// <param name="newPassword">New password. Empty means: revoke password.</param>
    void CreatePassword(IFCpu fCpu, SecureString newPassword);

    /// <summary>
    /// Creates a new passwort type, which is Plus, if either old or new password is Plus. This is significant because a change
    /// on a Plus failsafe program with an non Plus-password, s7dcl will revoke the current password first.
    /// In case of old versions of efa2 does nothing, else a password error is thrown.
    /// Does nothing, if a filterprogram is in the CPU.
    /// </summary>
    /// <param name="fCpu">The safety CPU, where to create password</param>
    /// <param name="newPassword">New password</param>
    /// <param name="currentPassword">current password</param>
    void ChangePassword(IFCpu fCpu, SecureString newPassword, SecureString currentPassword);

    /// <summary>
    /// Revoke the password
    /// Does nothing, if a filterprogram is in the CPU.
    /// </summary>
    /// <param name="fCpu">The safety CPU, where to revoke password</param>
    void RevokePassword(IFCpu fCpu);

    /// <summary>
    /// Creates a passwordType object. It has the same character as a password object, i.e. it is either Plus
    /// or an non plus-password. It cannot have the value set at the moment.
    /// Returns null, if a filterprogram is in the CPU.
    /// </summary>
    /// <param name="fCpu">The safety CPU, where to create password type</param>
    IPasswordType CreatePasswordType(IFCpu fCpu);

    /// <summary>
    /// Check the given password for equality with the password of the given safety CPU
    /// </summary>
    /// <param name="fCpu">The safety CPU, whose password is taken to check for equality</param>
    /// <param name="password">The password to check for equality with the password of the given CPU</param>
    /// <returns>True, if the given password and the one stored in the given safety CPU are equal, else False</returns>
    bool CheckPassword(IFCpu fCpu, SecureString password);

    /// <summary>
    /// Check the given password for equality with the new one and the new password type
    /// </summary>
    /// <param name="passwordType">The type of the newPassword to check for equality regarding the given types of the oldPassword and the newPassword</param>
    /// <param name="newPassword">The new password to check</param>
    /// <param name="oldPassword">The old password to check</param>
    /// <returns>True, if the given newPassword and the one stored in oldPassword are equal, else False</returns>
    bool CheckPasswordForEquality(IPasswordType passwordType, SecureString newPassword, IPassword oldPassword);

  }
}
