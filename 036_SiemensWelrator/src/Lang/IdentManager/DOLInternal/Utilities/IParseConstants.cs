using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    /// <summary>
    /// This interface delivers parse constants for a given mnemonic (MC7, MC7Plus BRIVOBEX, ...).
    /// </summary>
    public interface IParseConstants
    {
        /// <summary>
        /// Get current mnemonic.
        /// </summary>
        Mnemonic CurrentMNemonic { get; }

        /// <summary>
        /// This function provides IInitInfo instance related to  current mnemonic.
        /// </summary>
        /// <returns>Gives back an init info instance.</returns>
        IInitInfo CreateInitInfo();

        /// <summary>
        /// This function provides a parser instance related to mnemonic.
        /// </summary>
        /// <returns>The parser instance.</returns>
        IParserInternal CreateParser();

        /// <summary>
        /// Get Mnemonic constants for actual mnemonic.
        /// </summary>
        IMnemonicConstants MNemonicConstants { get; }

        /// <summary>
        /// Retrieves the mnemonic constants interface for a specific mnemonic.
        /// </summary>
        /// <param name="mn">mnemonic</param>
        /// <returns>mnemonic constants interface</returns>
        IMnemonicConstants MnemonicConstantsByMnemonic(Mnemonic mn);
    }
}
