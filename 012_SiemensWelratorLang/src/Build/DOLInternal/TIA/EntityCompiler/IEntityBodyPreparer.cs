using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;

namespace Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler
{
    /// <summary>
    /// Prepares the body of an entity for its compile; false when the preparation failed.
    /// </summary>
    public interface IEntityBodyPreparer
    {
        bool Prepare(ICompileEntity compileEntity, bool deepCheckNeeded);
    }
}
