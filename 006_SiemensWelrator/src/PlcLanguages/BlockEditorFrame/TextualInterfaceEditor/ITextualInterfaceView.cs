/*
 * Textual interface view of a code block in a working context, able to jump to a search result
 * described by named arguments.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.TextualInterfaceEditor
{
    public interface ITextualInterfaceView
    {
        IWorkingContext WorkingContext { get; }
        ICodeBlock CodeBlock { get; }
        void GotoTextualEditorSearchResult(NameObjectCollection arguments);
    }
}
