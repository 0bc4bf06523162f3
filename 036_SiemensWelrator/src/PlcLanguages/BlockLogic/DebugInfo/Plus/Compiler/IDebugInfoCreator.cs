namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// The debug info creator of the PLC languages.
    /// </summary>
    public interface IDebugInfoCreator
    {
        /// <summary>The creator's calculation of the given kind (call, convert, compare ...).</summary>
        T Get<T>();
    }
}
