using Siemens.Automation.ObjectFrame;
using System.Security;

namespace Siemens.Welrator.PlcLanguages.KnowHowProtection
{
    /// <summary>
    /// IEC specific protection.
    /// </summary>
    public interface IUncheckedIecplObjectProtection
    {
        /// <summary>
        /// Disables the protection. In case of a 20 series block this will also
        /// decrypt and attach the executable.
        /// </summary>
        /// <remarks>
        /// UncheckedVersion: Doesn't do a full compile.
        /// </remarks>
        /// <param name="password"></param>
        /// <returns>true if disabling the protection was successfull</returns>
        bool DisableProtectionUnchecked(SecureString password);
        /// <summary>
        /// Sets the protection mode; unlike DisableProtectionUnchecked it takes no password.
        /// </summary>
        void SetKnowHowProtected(ProtectionMode protectionMode);
    }
}
