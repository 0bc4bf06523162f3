namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Provides access to extended document changes.
	/// </summary>
	internal interface ISplDocumentChangeInternal : ISplDocumentChange
	{
		/// <summary>
		/// Gets the extended changes.
		/// </summary>
		SplDocumentExtendedChanges ExtendedChanges { get; }
	}
}
