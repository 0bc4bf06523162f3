namespace Siemens.Welrator.PlcLanguages.BlockLogic.ParserInternals
{
    /// <summary>
    /// The symbol kind values of the PLC languages, as ParserIdentInfo name them.
    /// </summary>
    public enum SymbolKind
    {
        Dereference,
        DereferenceArrayElement
    }
}
