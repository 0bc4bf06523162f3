using System.Security;

namespace Siemens.Welrator.Safety.Interface.Security
{
  /// <summary>
  /// Interface for distribution of passwords
  /// </summary>
  public interface IPasswordManager
  {
    /// <summary>
    /// Create a new password to protect against filtering
    /// or manipulation (this is possible to a limited extent due Checksums, to be able to find out the user and password) to the data
    /// </summary>
    /// <param name="password">A password with minimum length and appropriate characters</param>
    /// <param name="isPlus">True if the new password is a "Plus"-Password</param>
    /// <param name="isDistributedSafetyModeNeeded">True if the "DistributedSafetyMode" is needed</param>
    /// <returns>The new password</returns>
    IPassword CreatePassword(string password, bool isPlus, bool isDistributedSafetyModeNeeded);

    /// <summary>
    /// Get a password to protect against filtering
    /// or manipulation (this is possible to a limited extent due Checksums, to be able to find out the user and password) to the data
    /// </summary>
    /// <param name="password">A password with minimum length and appropriate characters</param>
    /// <returns>The given password in the IPassword-Interface</returns>
    IPassword GetPassword(string password);

    /// <summary>
    /// Get a password to protect against filtering
    /// or manipulation (this is possible to a limited extent due Checksums, to be able to find out the user and password) to the data
    /// </summary>
    /// <param name="password">A password with minimum length and appropriate characters</param>
    /// <returns>The given password in the IPassword-Interface</returns>
    IPassword GetPassword(int[] password);
  }
}
