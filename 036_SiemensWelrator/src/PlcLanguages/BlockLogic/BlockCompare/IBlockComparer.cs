using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Interface of block comparer.
    /// </summary>
    public interface IBlockComparer
    {
        /// <summary>
        /// Gets the pairs of corresponding networks.
        /// </summary>
        List<INetworkPair> NetworkPairs { get; }

        /// <summary>
        /// Gets the source block
        /// </summary>
        IBlock SourceBlock { get; }

        /// <summary>
        /// Gets the target block
        /// </summary>
        IBlock TargetBlock { get; }

        /// <summary>
        /// Gets the comparison options.
        /// </summary>
        NameObjectCollection ComparisonOptions { get; }

        /// <summary>
        /// Compares the blocks provided by the specified element factories.
        /// </summary>
        bool CompareBlocks(IElementFactory source, IElementFactory target, NameObjectCollection comparisonOptions);

        /// <summary>
        /// Creates a list of edit scripts for the specified network pair.
        /// </summary>
        List<IEditScript> CompareNetworks(INetworkPair networkPair);

        /// <summary>
        /// Creates a list of edit scripts for the specified network pair.
        /// </summary>
        List<IEditScript> CompareNetworks(INetworkPair networkPair, IFeedbackContext feedbackContext);

        /// <summary>
        /// Creates a list of edit scripts between source block and target block interfaces.
        /// </summary>
        List<IEditScript> CompareInterfaces();

        /// <summary>
        /// Compares the supervisions of the blocks.
        /// </summary>
        List<IEditScript> CompareSupervisions(IFeedbackContext feedbackContext);

        /// <summary>
        /// Compares the visible header of the blocks.
        /// </summary>
        List<IEditScript> CompareVisibleHeader(IFeedbackContext feedbackContext);

        /// <summary>
        /// Compares the project language of the blocks.
        /// </summary>
        List<IEditScript> CompareProjectLanguage(IFeedbackContext feedbackContext);
    }
}
