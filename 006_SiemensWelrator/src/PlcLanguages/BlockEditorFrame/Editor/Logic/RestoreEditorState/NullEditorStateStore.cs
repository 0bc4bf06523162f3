namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
    /// <summary>
    /// Null implementation of the <see cref="IEditorStateStore"/> interface.<br/>
    /// This class implements the Null Objective Pattern.
    /// It does nothing. It is used as an alternative in editor modes other than offline, where restore of the
    /// last editor state is not supported.
    /// </summary>
    internal class NullEditorStateStore : IEditorStateStore
	{
		/// <summary>
		/// Intentionally empty, so callers can invoke the store without checking the editor mode.
		/// </summary>
		public void SaveEditorState(IEditor editor)
		{
		}

		public void RestoreEditorState(IEditor editor)
		{
		}

		public void ApplyUndoRedoStateDelayed(IEditor editor)
		{
		}
	}
}
