using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Defines possible document change flags.
	/// A combination of changes is possible.
	/// 
	/// <c>None</c>:	No changes.
	/// <c>Create</c>:	Document has been created.
	/// <c>Delete</c>:	Document has been deleted.
	/// <c>Rename</c>:	Document name has been changed.
	/// <c>DataModified</c>:	Document data has been changed (also identifier changed).
	/// </summary>
	[Flags]
	public enum SplDocumentChanges
	{
		/// <summary>
		/// An empty document change request.
		/// </summary>
		None = 0,

		/// <summary>
		/// The document has been created.
		/// </summary>
		Create = 1,

		/// <summary>
		/// The document has been deleted.
		/// </summary>
		Delete = 2,

		/// <summary>
		/// The document has been renamed.
		/// </summary>
		Rename = 4,

		/// <summary>
		/// The document content has been modified.
		/// </summary>
		DataModified = 8
	}
}
