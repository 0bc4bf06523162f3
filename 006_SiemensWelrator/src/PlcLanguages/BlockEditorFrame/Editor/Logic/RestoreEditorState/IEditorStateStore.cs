namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// The editor state store of the PLC languages (implemented by EditorStateStore, NullEditorStateStore).
    /// </summary>
    public interface IEditorStateStore
    {
        void SaveEditorState(IEditor editor);

        void ApplyUndoRedoStateDelayed(IEditor editor);

        void RestoreEditorState(IEditor editor);
    }
}
