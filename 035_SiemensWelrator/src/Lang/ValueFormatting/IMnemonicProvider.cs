using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.ValueFormatting
{
    /// <summary>
    /// Allows to query a mnemonic object, which is defined by the surrounding block.
    /// </summary>
    [PublicUse]
    public interface IMnemonicProvider
    {
        /// <summary>
        /// Return the actual mnemonic object.
        /// </summary>
        /// <returns>The mnemonic object or null</returns>
        Mnemonic GetMnemonic();
    }
}
