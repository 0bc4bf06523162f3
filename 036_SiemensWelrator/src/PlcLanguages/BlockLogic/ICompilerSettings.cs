namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The compiler settings of the PLC languages.
    /// </summary>
    public interface ICompilerSettings
    {
    }
}
