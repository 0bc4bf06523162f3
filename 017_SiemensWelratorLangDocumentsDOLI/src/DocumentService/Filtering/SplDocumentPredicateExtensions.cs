namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering
{
	/// <summary>
	/// Mapping of documents between the terms of a document service and those of a service filtered
	/// by an <see cref="ISplDocumentPredicate"/>. A predicate that is no
	/// <see cref="ISplDocumentPredicateInternal"/>, or one that can't map the document, leaves it as it is.
	/// </summary>
	internal static class SplDocumentPredicateExtensions
	{
		/// <summary>
		/// Maps a document of the implementation into the terms of the filtered service.
		/// </summary>
		/// <param name="document">The document to map.</param>
		/// <param name="predicate">The predicate of the filtered service.</param>
		/// <returns>The mapped document.</returns>
		public static SplDocument Map(this SplDocument document, ISplDocumentPredicate predicate)
		{
			return (predicate as ISplDocumentPredicateInternal)?.Map(document) ?? document;
		}

		/// <summary>
		/// Maps a document of the filtered service back into the terms of the implementation.
		/// </summary>
		/// <param name="document">The document to map.</param>
		/// <param name="predicate">The predicate of the filtered service.</param>
		/// <returns>The reverse mapped document.</returns>
		public static SplDocument MapReverse(this SplDocument document, ISplDocumentPredicate predicate)
		{
			return (predicate as ISplDocumentPredicateInternal)?.MapReverse(document) ?? document;
		}
	}
}
