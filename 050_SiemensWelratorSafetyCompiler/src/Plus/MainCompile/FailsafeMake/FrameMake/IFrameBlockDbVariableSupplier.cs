using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    /// <summary>
    /// Provides the frame block dbs.
    /// </summary>
    internal interface IFrameBlockDbVariableSupplier
    {
        /// <summary>
        /// Fills in the frame block data block variables on the given coded tree; the tree is
        /// changed in place and nothing is returned.
        /// </summary>
        void Supply(ICodedTree codedTree);
    }
}
