using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.Security;

namespace Siemens.Welrator.Safety.Security
{
  /// <summary>
  /// Makes the passwords of the F-program, the service the safety parts resolve under this id: the password of a Plus CPU
  /// is the hash of its characters (<see cref="PlusPassword" />), a stored one is taken as it is. A classic CPU's password
  /// is made by the native password library, which the tree does not hold.
  /// </summary>
  [DlcServiceId("Siemens.Welrator.Safety.Security.PasswordManager")]
  internal class PasswordManager : IPasswordManager
  {
    /// <summary>
    /// The password of the given characters, hashed.
    /// </summary>
    public IPassword CreatePassword(string password, bool isPlus, bool isDistributedSafetyModeNeeded)
    {
      if (password == null)
        throw new ArgumentNullException(nameof(password));
      if (!isPlus)
        throw new NotSupportedException("a classic CPU's password is made by the native password library, not in the tree");
      return new PlusPassword(password, true);
    }

    /// <summary>
    /// A Plus password as it is stored (already hashed).
    /// </summary>
    public IPassword GetPassword(string password)
    {
      return password == null ? null : new PlusPassword(password, false);
    }

    /// <summary>
    /// A classic password as it is stored: the native password library's, not in the tree.
    /// </summary>
    public IPassword GetPassword(int[] password)
    {
      throw new NotSupportedException("a classic CPU's password is read by the native password library, not in the tree");
    }
  }
}
