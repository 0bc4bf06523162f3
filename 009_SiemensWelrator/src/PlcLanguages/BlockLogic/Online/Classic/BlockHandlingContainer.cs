using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.Classic
{
    /// <summary>
    /// The BlockHandlingContainer provides instance creation for classic ILoadableBinary and IRegenerateClassicBlock.
    /// </summary>
    public class BlockHandlingContainer : IBlockHandlingContainer
    {
        /// <summary>
        /// Gets a classic ILoadableBinary instance for a explicit BlockBase.
        /// </summary>
        /// <param name="blockBase">The block base.</param>
        /// <param name="create">if set to <c>true</c> creates an empty ClassicLoadableBinary.</param>
        /// <returns>
        /// An instance of a ILoadableBinary.
        /// </returns>
        public ILoadableBinary GetInstanceOfClassicLoadableBinary(IBlockBase blockBase, bool create)
        {
            // Every call builds a new ClassicLoadableBinary, so callers never share one instance.
            // The create flag is passed through unchanged; when true the binary starts empty.
            return new ClassicLoadableBinary(blockBase, create);
        }

        /// <summary>
        /// Gets a instance of classic Block regenerate.
        /// </summary>
        /// <param name="blockBase">The blockBase</param>
        /// <returns>The RegenerateClassicBlock instance.</returns>
        public IRegenerateClassicBlock GetInstanceOfRegenerateClassicBlock(IBlock blockBase)
        {
            // A new RegenerateClassicBlock is built on each call for the given block, which is
            // typed IBlock here rather than IBlockBase.
            return new RegenerateClassicBlock(blockBase);
        }

    }
}
