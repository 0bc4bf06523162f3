/*
 * Hands the named arguments an editor was opened with over to that editor.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    public interface IArgumentDispatcher
    {
        void DispatchArguments(IEditor editor, NameObjectCollection arguments);
    }
}
