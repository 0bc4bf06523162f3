namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// The debug info creator of the PLC languages.
    /// </summary>
    public interface IDebugInfoCreator
    {
    }
}
