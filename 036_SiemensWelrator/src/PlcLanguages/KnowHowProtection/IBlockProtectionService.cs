using System.Security;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
    /// <summary>
    /// Provides services to validate block protection.
    /// </summary>
    public interface IBlockProtectionService
    {
        /// <summary>
        /// Checks if the given password is correct.
        /// </summary>
        /// <param name="password"></param>
        /// <returns>true if the password is correct</returns>
        bool IsPasswordValid(SecureString password);
    }
}
