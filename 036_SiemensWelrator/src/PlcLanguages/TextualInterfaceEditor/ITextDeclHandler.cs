/*
 * Declares one member that reports whether a code block has errors.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.TextualInterfaceEditor {
    public interface ITextDeclHandler {
        bool HasErrors(ICodeBlock codeBlock);
    }
}
