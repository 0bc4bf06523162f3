namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Defines in which scope the change happened.
	/// </summary>
	public enum SplDocumentChangeScope
	{
		/// <summary>
		/// Indicates changes made under normal circumstances.
		/// </summary>
		Normal,

		/// <summary>
		/// Indicates changes done in scope of undo/redo operation.
		/// </summary>
		UndoRedo
	}
}
