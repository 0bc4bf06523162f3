/*
 * Tells, as a bool, whether one code block's textual interface editor data is consistent.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Upgrade.DOLInternal.TextualInterfaceEditor.Consistency
{
    public interface ITextualInterfaceEditorConsistencyCheckHelper
    {
        bool IsTextualInterfaceEditorConsistent(ICodeBlock codeBlock);
    }
}
