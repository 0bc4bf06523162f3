using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.RestoreEditorState
{
	/// <summary>
	/// Null implementation of the <see cref="IRestoreEditorState"/> interface for
	/// initialization of an editor if no previous state of such an editor is available.
	/// This class implements the Null Objective Pattern.
	/// </summary>
	internal class NullRestoreEditorState : IRestoreEditorState
	{
		/// <summary>
		/// Intentionally empty; used when there is no earlier state to restore.
		/// </summary>
		public void TryRestoreEditorState(IEditor editor, NameObjectCollection commandArguments)
		{
		}
	}
}
