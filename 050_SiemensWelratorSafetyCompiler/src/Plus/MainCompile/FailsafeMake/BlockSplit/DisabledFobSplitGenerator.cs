using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlockSplit
{
    /// <summary>
    /// Implements a disabled variant of <see cref="IFobSplitGenerator"/>.
    /// </summary>
    internal class DisabledFobSplitGenerator : IFobSplitGenerator
    {
        /// <summary>
        /// Generates all required fails safe blocks for the specified <see cref="ICodedTree"/>.
        /// </summary>
        /// <param name="codedTree">The tree to process.</param>
        /// <param name="fCpu">The failsafe CPU.</param>
        public void Generate(ICodedTree codedTree, IFCpu fCpu)
        {
        }
    }
}
