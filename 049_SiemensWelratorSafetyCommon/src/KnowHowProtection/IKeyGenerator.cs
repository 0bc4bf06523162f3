using System.Security;
using Siemens.Automation.ObjectFrame.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.KnowHowProtection
{
    /// <summary>
    /// Provides the encryption key material for a specific compile unit
    /// </summary>
    internal interface IKeyGenerator
    {
        /// <summary>
        /// Generates the protection key for a compile unit
        /// </summary>
        /// <param name="fCompileUnit">compile unit to generate key for</param>
        /// <param name="password">password entered for this compile unit</param>
        /// <returns>the protection key for the given compile unit, null if key can not be set</returns>
        ICoreKey GenerateKey(IFCompileUnit fCompileUnit, SecureString password);
    }
}
