using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// The restore editor state of the PLC languages (implemented by NullRestoreEditorState, RestoreEditorState).
    /// </summary>
    public interface IRestoreEditorState
    {
        void TryRestoreEditorState(IEditor editor, NameObjectCollection commandArguments);
    }
}
