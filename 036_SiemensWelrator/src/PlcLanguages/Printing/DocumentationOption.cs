namespace Siemens.Welrator.PlcLanguages.Printing
{
    /// <summary>
    /// The documentation option values of the PLC languages, as ClientDocumentExtensions, PrintEditorCommandHandler, PrintingBase name them.
    /// </summary>
    public enum DocumentationOption
    {
        All,
        DocumentationAttributeAll,
        DocumentationAttributeBasicSubset,
        DocumentationAttributeBasicSubsetFolder,
        DocumentationAttributeObsolete,
        DocumentationAttributeSelection,
        SupportTextOutput,
        Textual,
        Wiring
    }
}
