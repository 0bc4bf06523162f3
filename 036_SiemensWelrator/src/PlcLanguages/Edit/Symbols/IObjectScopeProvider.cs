namespace Siemens.Welrator.PlcLanguages.Edit.Symbols
{
    /// <summary>
    /// The object scope provider of the PLC languages (named by ClipboardSource).
    /// </summary>
    public interface IObjectScopeProvider
    {
    }
}
