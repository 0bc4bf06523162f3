using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for plugging a custom implementation to determine the open mode of a block.
    /// </summary>
    [PublicUse]
    public interface IIECPLOpenModeHook
    {
        /// <summary>
        /// Gets the open mode for the block.
        /// </summary>
        /// <param name="iecplObject">The block</param>
        /// <returns>The block open mode.</returns>
        OpenMode GetOpenMode(IIECPLObject iecplObject);
    }
}
