using System.Security;

namespace Siemens.Welrator.Safety.Interface.Security
{
  ////<summary>
  /// Interface for passwords 
  ///</summary>
  public interface IPasswordType
  {
    /// <summary>
    /// Create a new password with a given value
    /// </summary>
    /// <param name="password"> the value of the given password to protect against filtering
    /// or manipulation (this is possible to a limited extent due Checksums, to be able to find out the user and password) to the data </param>
    /// <returns>The given value as an password in the IPassword-Interface</returns>
    IPassword CreatePassword(SecureString password);
  }
}
