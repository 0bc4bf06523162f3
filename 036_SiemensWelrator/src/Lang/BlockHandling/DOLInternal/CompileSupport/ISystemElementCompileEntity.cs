using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport
{
    /// <summary>
    /// The compile entity of a system element (a system block or type the controller brings), with the object that is compiled.
    /// </summary>
    public interface ISystemElementCompileEntity : Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner.ICompileEntity
    {
        IIECPLObject IecplObject { get; }
    }
}
