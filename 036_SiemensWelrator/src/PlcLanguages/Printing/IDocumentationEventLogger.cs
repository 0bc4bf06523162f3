namespace Siemens.Welrator.PlcLanguages.Printing
{
    /// <summary>
    /// The documentation event logger of the PLC languages (named by IIecplClientPrintingExtension, IIecplPrintingSupport, IecplPrintingSupport).
    /// </summary>
    public interface IDocumentationEventLogger
    {
    }
}
