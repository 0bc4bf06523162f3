using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.GenerationNeeded
{
    /// <summary>
    /// Removes all instruction blocks within <see cref="ICodedTree"/> if they are not selected to be calculated, because plain logic is unchanged.
    /// </summary>
    internal interface IBlockGenerationSelector
    {
        /// <summary>
        /// Selects the blocks for recalculation and removes unchanged blocks, which are not referenced on frames (ArtificialProgram).
        /// All unchanged blocks will be not recalculated and the coded signatures will be loaded from file system.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="compileSignatures">The compile signatures.</param>
        void SelectBlocksForCompile(ICodedTree codedTree, IEnumerable<KeyValuePair<IFCodeBlock, ulong>> compileSignatures);

        /// <summary>
        /// Some blocks are registered but the calling instruction is under a conditional call. This method removes this not called instruction blocks.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        void FilterOutUncalledInstructionBlocks(ICodedTree codedTree);
    }
}
