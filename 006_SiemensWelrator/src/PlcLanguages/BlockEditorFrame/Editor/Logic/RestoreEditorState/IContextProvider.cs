namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// The context provider of the PLC languages (named by ContextProvider, EditorStateStore, EditorStateStoreFactory).
    /// </summary>
    public interface IContextProvider
    {
    }
}
