using System.Security;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection.PasswordIdentifierDeterminer
{
    /// <summary>
    /// This interface returns the KnowHowProtectionPasswordIdentifier an the KnowHowProtectionPassword of an F-Block
    /// </summary>
    internal interface IPasswordIdentifierDeterminer
    {
        /// <summary>
        /// Returns the password of the F-Block
        /// </summary>
        /// <returns>The KnowHowProtectionPassword of the F-Block</returns>
        SecureString GetKnowHowProtectionPassword();

        /// <summary>
        /// Returns the identifier of the F-Block
        /// </summary>
        /// <returns>The KnowHowProtectionPasswordIdentifier of the F-Block</returns>
        KnowHowProtectionPasswordIdentifier KnowHowProtectionPasswordIdentifier { get; }
    }
}
