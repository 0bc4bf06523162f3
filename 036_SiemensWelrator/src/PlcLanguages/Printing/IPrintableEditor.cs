namespace Siemens.Welrator.PlcLanguages.Printing
{
    /// <summary>
    /// Interface for LAD/FBD printing classes
    /// </summary>
    public interface IPrintableEditor
    {
        /// <summary>
        /// Gets print data
        /// </summary>
        /// <param name="selection">print option: true - selection, false - compile unit</param>
        /// <returns>Print data as object</returns>
        object GetPrintData(bool selection);
    }
}
