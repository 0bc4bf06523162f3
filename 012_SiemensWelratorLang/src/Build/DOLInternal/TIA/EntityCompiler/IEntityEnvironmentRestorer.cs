using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// Restores the compile environment of an entity (e.g. a data block) before it is compiled.
    /// </summary>
    public interface IEntityEnvironmentRestorer
    {
        void Restore(ICompileEntity compileEntity, ICompileLogger compileLogger);
    }
}
