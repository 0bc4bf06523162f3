namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to information about a document change.
	/// </summary>
	public interface ISplDocumentChange
	{
		/// <summary>
		/// Gets the document.
		/// </summary>
		SplDocument Document { get; }

		/// <summary>
		/// Gets the previous document.
		/// </summary>
		SplDocument PreviousDocument { get; }

		/// <summary>
		/// Gets the changes.
		/// </summary>
		SplDocumentChanges Changes { get; }
	}
}
