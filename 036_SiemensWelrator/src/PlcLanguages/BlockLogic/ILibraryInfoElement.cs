using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal interface Provide an interface for mixing the old (browser only) and the new technology data.
    /// </summary>
    public interface ILibraryInfoElement
    {
        /// <summary>
        /// Gets the name of the database.
        /// </summary>
        /// <param name="s7CodeBlockName">Name of the s7 code block.</param>
        /// <returns>s7 native database name</returns>
        MultiLanguageString GetDBDefaultName(string s7CodeBlockName);
    }
}
