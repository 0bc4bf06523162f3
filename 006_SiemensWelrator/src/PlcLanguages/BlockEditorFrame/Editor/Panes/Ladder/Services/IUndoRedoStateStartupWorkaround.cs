namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Panes.Ladder.Services
{
    /// <summary>
    /// A service of a view frame of the editor that sets its undo and redo state again once the editor has
    /// started up (the state it had at startup is not yet the right one).
    /// </summary>
    public interface IUndoRedoStateStartupWorkaround
    {
        void RestoreStateAfterStartup();
    }
}
