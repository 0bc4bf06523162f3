/*
 * Extends ICompileSession with a block interface environment session and a compilation service
 * factory, both read-only, for TIA compile sessions.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLInternal;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOL.TIA
{
    internal interface ITiaCompileSession : ICompileSession
    {
        IBlockInterfaceEnvironmentSession BlockInterfaceEnvironmentSession { get; }
        ICompilationServiceFactory CompilationServiceFactory { get; }
    }
}
