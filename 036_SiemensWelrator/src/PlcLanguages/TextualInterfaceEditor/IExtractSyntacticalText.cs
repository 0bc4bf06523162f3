/*
 * Declares one member that extracts syntax text from a code block.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.TextualInterfaceEditor {
    public interface IExtractSyntacticalText {
        string ExtractSyntaxText(ICodeBlock codeBlock);
    }
}
