/*
 * Declares a task, also an ITaskName, that creates cover blocks on a coded tree.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    internal interface ICreateCoverBlocksTask : ITaskName
    {
        void CreateBlocks(ICodedTree codedTree);
    }
}
