using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface of user data types comparer.
    /// </summary>
    public interface IUserDataTypeComparer
    {
        /// <summary>
        ///  Gets the source block
        /// </summary>
        IUserDataType SourceBlock { get; }

        /// <summary>
        ///  Gets the target block
        /// </summary>
        IUserDataType TargetBlock { get; }

        /// <summary>
        /// Gets the comparison options.
        /// </summary>
        NameObjectCollection ComparisonOptions { get; }

        /// <summary>
        /// Compares the specified blocks.
        /// </summary>
        /// <param name="source">The Block to be compared with the target.</param>
        /// <param name="target">The Block which is the target for compare.</param>
        /// <param name="comparisonOptions">The options which will determine how the comparison will be processed.</param>
        /// <returns><c>true</c> if the comparison yields equal blocks; if not, <c>false</c></returns>
        bool CompareBlocks(IUserDataType source, IUserDataType target, NameObjectCollection comparisonOptions);

        /// <summary>
        /// Creates a list of edit scripts between source user data type and target user data type interfaces.
        /// </summary>
        /// <returns>A new list of edit scripts</returns>
        List<IEditScript> CompareInterfaces();

        /// <summary>
        /// Creates a list of edit scripts between the title, author, family, version and lang version of source block and target block.
        /// </summary>
        /// <returns>A new list of edit scripts</returns>
        List<IEditScript> CompareVisibleHeader();

        /// <summary>
        /// Compares the supervisions of the blocks.
        /// </summary>
        /// <returns>A new list of edit scripts</returns>
        List<IEditScript> CompareSupervisions();
    }
}
