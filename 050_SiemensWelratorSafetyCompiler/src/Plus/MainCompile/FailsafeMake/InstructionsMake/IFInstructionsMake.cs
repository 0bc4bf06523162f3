using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake
{
    /// <summary>
    /// Converts list of plain trees into coded blocks within coded tree.
    /// </summary>
    internal interface IFInstructionsMake
    {
        /// <summary>
        /// Creates <see cref="IFCodedProgram"/> for <see cref="ICodedTree"/> instance by using existing <see cref="ICodedTree"/> instance.
        /// </summary>
        /// <param name="plainTrees">The plain trees.</param>
        /// <param name="codedTree">The coded tree.</param>
        void Build(IEnumerable<IPlainTree> plainTrees, ICodedTree codedTree);
    }
}
