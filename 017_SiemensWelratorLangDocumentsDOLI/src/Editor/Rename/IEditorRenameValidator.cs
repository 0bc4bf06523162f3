namespace Siemens.Welrator.Lang.Documents.DOLInternal.Editor.Rename
{
	/// <summary>
	/// Provides capabilities to
	/// <list type="table">
	/// <item>Check whether the given <paramref name="selection"/> contains an identifier that is renamable and a <see cref="EditorRenameValidationResult"/> with corresponding information.</item>
	/// <item>Validate a new name so it could be used for a rename for an selection with a given type.</item>
	/// </list>
	/// </summary>
	public interface IEditorRenameValidator
	{
		/// <summary>
		/// Checks whether the given <paramref name="selection"/> contains an identifier that is renamable and gets a <see cref="EditorRenameValidationResult"/> with corresponding information.
		/// </summary>
		/// <param name="selection">The selection which should be validated.</param>
		/// <returns>Contains validation result and information if selection can be renamed or not.</returns>
		EditorRenameValidationResult CanRename(EditorSelection selection);

		/// <summary>
		/// Checks whether a <paramref name="newName"/> is valid for an <paramref name="editorSelection"/>.
		/// </summary>
		/// <param name="editorSelection">
		/// The selection which is to be renamed <see cref="CanRename"/>.
		/// Use <code>editorSelection == null</code> to validate a new variable name which is entered by the user via a dialog.</param>
		/// <param name="newName">The new name that is to be validated.</param>
		/// <returns>The result of the name validation.</returns>
		EditorNameValidationResult ValidateName(EditorSelection editorSelection, string newName);
	}
}
