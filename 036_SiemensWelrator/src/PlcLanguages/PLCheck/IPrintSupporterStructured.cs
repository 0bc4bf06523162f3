namespace Siemens.Welrator.PlcLanguages.PLCheck
{
    /// <summary>
    /// The print supporter structured of the PLC languages (named by XRefAssignmentControl).
    /// </summary>
    public interface IPrintSupporterStructured
    {
        /// <summary>The extractor of the printable content of the grids.</summary>
        Siemens.Automation.CommonServices.Printing.Content.IDocumentationContentExtractor DomainGridPrintContentExtractor { get; }
    }
}
