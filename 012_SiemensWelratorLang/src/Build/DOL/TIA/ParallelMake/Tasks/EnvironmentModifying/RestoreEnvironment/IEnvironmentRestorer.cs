/*
 * Contract that takes one block's IBlockInfo and a compile logger; since Restore returns void, any
 * outcome reaches the caller only through the logger or an exception.
 */
using Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.DataCollection;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.ParallelMake.Tasks.EnvironmentModifying.RestoreEnvironment
{
    internal interface IEnvironmentRestorer
    {
        void Restore(IBlockInfo blockInfo, ICompileLogger compileLogger);
    }
}
