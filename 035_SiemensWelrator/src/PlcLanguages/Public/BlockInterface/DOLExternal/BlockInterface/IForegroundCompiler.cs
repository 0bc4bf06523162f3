namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.DOLExternal.BlockInterface
{
    /// <summary>
    /// The foreground compiler of the PLC languages (named by ForegroundSimaticBlockCompilerBase).
    /// </summary>
    public interface IForegroundCompiler
    {
    }
}
