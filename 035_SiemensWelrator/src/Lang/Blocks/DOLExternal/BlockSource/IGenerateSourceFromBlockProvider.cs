using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal.BlockSource
{
    /// <summary>
    /// The 'IGenerateSourceFromBlockProvider' returns a new source object for the specific SPL/block.
    /// Note:
    /// it provides the source object which will be used in the 'DefaultGenerateSourceFromBlockService'.
    /// </summary>
    [PublicUse]
    public interface IGenerateSourceFromBlockProvider
    {
        /// <summary>
        /// Checks if the provider is responsible.
        /// </summary>
        bool IsResponsible(IIECPLObject block);

        /// <summary>
        /// Checks if the provider is able to serialize the block type
        /// </summary>
        bool IsSupported(IIECPLObject block);
    }
}
