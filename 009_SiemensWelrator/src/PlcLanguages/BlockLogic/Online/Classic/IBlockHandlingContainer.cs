using Siemens.Welrator.Lang.FLDiagram.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    /// <summary>
    /// Interface for objects that offer functionality for online blocks.
    /// This is the factory for <code>IIecplOnlineBlock</code> but it can also create common classic block data
    /// that are needed for different, maybe owned by each other, online block logics, such as
    /// <code>IecplOnlineBlockData</code>.
    /// </summary>
    public interface IBlockHandlingContainer
    {
        /// <summary>
        /// Gets the <code>ILoadableBinary</code> instance of this object.
        /// </summary>
        /// <param name="blockBase">Indicates whether the ILoadableBinary instance for the block called by the extension module is requested.</param>
        /// <param name="create">Create an empty binary when no binary present.</param>
        ILoadableBinary GetInstanceOfClassicLoadableBinary(IBlockBase blockBase, bool create);

        /// <summary>
        /// Gets the <code>IRegenerateClassicBlock</code> instance of hte specified <code>block</code>.
        /// </summary>
        /// <param name="block">The block whose <code>IRegenerateClassicBlock</code> is needed.</param>
        IRegenerateClassicBlock GetInstanceOfRegenerateClassicBlock(IBlock block);
    }
}
