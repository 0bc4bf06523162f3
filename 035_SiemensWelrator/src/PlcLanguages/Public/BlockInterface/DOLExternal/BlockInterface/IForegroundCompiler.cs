namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.DOLExternal.BlockInterface
{
    /// <summary>
    /// The foreground compiler of the PLC languages (named by ForegroundSimaticBlockCompilerBase): a block
    /// compiler that its callers load by name and attach, compile and detach.
    /// </summary>
    public interface IForegroundCompiler : Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLBlockCompiler
    {
    }
}
