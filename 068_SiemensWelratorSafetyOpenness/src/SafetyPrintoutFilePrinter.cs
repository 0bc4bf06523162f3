namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Solution for print layout.
    /// </summary>
    public enum SafetyPrintoutFilePrinter
    {
        /// <summary>
        /// PDF writer - special case for the print service
        /// </summary>
        MicrosoftPrintToPdf = 0,

        /// <summary>
        /// XPS write - special case for the print service
        /// </summary>
        MicrosoftXpsDocumentWriter = 1
    }
}
