using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Offsets
{
    /// <summary>
    /// Offset calculation runs as Prepare, then HandleLine for each line, then
    /// FinalizeAndStoreOffsets.
    /// </summary>
    internal interface INewOffsetCalculation
    {
        /// <summary>
        /// Performs preparation of the internal data structures for the calculator. 
        /// Has to be called first, before any line is passed to the calculator.
        /// </summary>
        void Prepare();

        /// <summary>
        /// Compute the offset for the given line. 
        /// </summary>
        /// <param name="line">The line for which the offsets will be computed.</param>
        void HandleLine(ILine line);

        /// <summary>
        /// Provides the lines that were handled by the calculator.
        /// </summary>
        IEnumerable<ILine> Lines { get; }

        /// <summary>
        /// Performs epilogue tasks for the calculator. 
        /// Stores the calculator's intervals and offsets into the part it was constructed with.
        /// Also updates external Data if the part it was constructed with is the Declaration.
        /// </summary>
        void FinalizeAndStoreOffsets();

        /// <summary>
        /// Resets internal state of calculator in order to force a new calculation.
        /// </summary>
        void ResetRootCalculator();
    }
}
