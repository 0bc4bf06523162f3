using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories
{
    /// <summary>
    /// Implementation of factory to create frame make instances.
    /// </summary>
    internal interface IFFrameMakeFactory
    {
        /// <summary>
        /// Generates the frame manager.
        /// Needs the rtg plain trees which are prepared by compile workflow step <see cref="CompilerWorkflowStep.FailsafeDecomposition"/> and rtg optimization.
        /// Currently, it is not possible to move the rt group optimization before because sic1 block numbering will run into trouble if plainblock list is changed.
        /// </summary>
        /// <param name="fProgram">The f program.</param>
        /// <param name="rtgTrees">The plain rtg trees, which are optimized and cleaned up.</param>
        /// <param name="compileType">The compile type.</param>
        IFFrameMake CreateFrameMake(
            IFProgram fProgram,
            IList<IPlainTree> rtgTrees,
            CompileType compileType);

        /// <summary>
        /// Creates the frame make macro inserter.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="parentBlock">The parent block.</param>
        /// <returns></returns>
        ISystemMacroInserter CreateFrameMakeMacroInserter(
            ICodedTree codedTree,
            IInstructionBlock parentBlock);
    }
}
