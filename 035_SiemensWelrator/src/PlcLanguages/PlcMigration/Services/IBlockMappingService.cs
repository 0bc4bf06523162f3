using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.Assertion;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// This service provides means to map a source block to a destination block and vice versa.
    /// </summary>
    [PublicUse]
    public interface IBlockMappingService
    {
        /// <summary>
        /// Adds a map pair of source- and destination block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <param name="destinationBlock">The target block.</param>
        void Add(ICoreObject sourceBlock, ICoreObject destinationBlock);

        /// <summary>
        /// Adds a map pair of source- and destination block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <param name="destinationBlock">The target block.</param>
        void Add(IBlock sourceBlock, IBlock destinationBlock);

        /// <summary>
        /// Gets source block for a given destination block.
        /// </summary>
        /// <param name="destinationBlock">The destination block.</param>
        /// <returns>The source block.</returns>
        IBlock GetSourceBlock(IBlock destinationBlock);

        /// <summary>
        /// Gets source block for a given destination block.
        /// </summary>
        /// <param name="destinationBlock">The destination block.</param>
        /// <returns>The source block.</returns>
        IBlock GetSourceBlock(ICoreObject destinationBlock);

        /// <summary>
        /// Gets source block for a given destination block.
        /// </summary>
        /// <param name="destinationBlock">The destination block.</param>
        /// <param name="sourceBlock">The source block.</param>
        /// <returns>True if the source block was found, false otherwise.</returns>
        bool TryGetSourceBlock(ICoreObject destinationBlock, out IBlock sourceBlock);

        /// <summary>
        /// Gets destination block for a given source block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <returns>The destination block.</returns>
        IBlock GetDestinationBlock(IBlock sourceBlock);

        /// <summary>
        /// Gets destination block for a given source block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <returns>The destination block.</returns>
        IBlock GetDestinationBlock(ICoreObject sourceBlock);

        /// <summary>
        /// Gets destination block for a given source block.
        /// </summary>
        /// <param name="sourceBlock">The source block.</param>
        /// <param name="destinationBlock">The destination block.</param>
        /// <returns>True if the destination block was found, false otherwise.</returns>
        bool TryGetDestinationBlock(ICoreObject sourceBlock, out IBlock destinationBlock);
    }
}
