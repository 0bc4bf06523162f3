namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor.Rename
{
	/// <summary>
	/// Provides capabilities to
	/// <list type="table">
	/// <item>Perform a rename operation for a given <paramref name="selection"/>.</item>
	/// </list>
	/// </summary>
	public interface IEditorRenameProcessor
	{
		/// <summary>
		/// Tries to rename the variable at the <paramref name="selection"/> and returns whether the rename operation was successful.
		/// </summary>
		/// <param name="selection">The caller has to ensure that tryGetRenameInfo(selection) returns "RenameInfo.CanRename==true".</param>
		/// <param name="newName">The new name, the validation has to be done by the caller.</param>
		bool PerformRename(EditorSelection selection, string newName);
	}
}
