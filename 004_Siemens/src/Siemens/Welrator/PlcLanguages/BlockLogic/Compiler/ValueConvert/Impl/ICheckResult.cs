namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    /// <summary>
    /// The check result of the PLC languages (implemented by CheckResult).
    /// </summary>
    public interface ICheckResult
    {
    }
}
