using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport
{
    /// <summary>
    /// The compile entity of a user data type, with the object that is compiled.
    /// </summary>
    public interface IUserDataTypeCompileEntity : Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity
    {
        IIECPLObject IecplObject { get; }
    }
}
