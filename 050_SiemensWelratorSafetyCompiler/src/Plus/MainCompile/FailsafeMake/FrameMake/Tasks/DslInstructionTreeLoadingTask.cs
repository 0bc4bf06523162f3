/*
 * A loading task typed to DslInstructionRoot that only passes the factory and resource file on to
 * the generic base.
 */
using Siemens.Welrator.Safety.Flx.Parsing;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    internal sealed class DslInstructionTreeLoadingTask : LoadingTask<DslInstructionRoot>
    {
        internal DslInstructionTreeLoadingTask(ILoadingFactory<DslInstructionRoot> loadingFactory, IResourceFile path) : base(loadingFactory, path)
        {
        }
    }
}
