namespace Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport
{
    using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// The block compile entity, as its users call it: a compile entity that is a block (or user data type).
    /// </summary>
    public interface IBlockCompileEntity : ICompileEntity
    {
        IIECPLObject IecplObject { get; }
    }
}
