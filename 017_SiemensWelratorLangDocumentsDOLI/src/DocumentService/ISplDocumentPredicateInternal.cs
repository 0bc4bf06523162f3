using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Internal interface for <see cref="ISplDocumentPredicate" />.
	/// </summary>
	internal interface ISplDocumentPredicateInternal : ISplDocumentPredicate
	{
		/// <summary>
		/// Maps a document or <c>null</c> if the document does not match the predicate.
		/// </summary>
		/// <param name="document">The document to map.</param>
		/// <returns>The mapped document or <c>null</c> if the document does not match the predicate.</returns>
		SplDocument Map(SplDocument document);

		/// <summary>
		/// Gets the corresponding reverse mapped document.
		/// </summary>
		/// <param name="document">Document for reverse mapping. Must not be <c>null</c>.</param>
		/// <returns>Reverse mapped document or <c>null</c> if no mapping could be computed.</returns>
		SplDocument MapReverse(SplDocument document);
	}
}
