using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.TextualInterfaceEditor {
    /// <summary>
    /// Provider for import of declaration tables of code blocks.
    /// </summary>
    public interface ITextualEditorImport {

        /// <summary>
        /// Tests whether the content of <paramref name="source" /> is compatible with the specified <see cref="ICodeBlock" />,
        /// then checks whether parameters can be safely exchanged, e.g. are the new type or attributes reduced. If specified
        /// condition are not matched, import fails and the code block is left unchanged.
        /// </summary>
        /// <param name="source">The source of the export (file, clipboard, text)</param>
        /// <param name="codeBlock">The declaration table of the code block to import.</param>
        bool Import(string source, ICodeBlock codeBlock);
    }
}
