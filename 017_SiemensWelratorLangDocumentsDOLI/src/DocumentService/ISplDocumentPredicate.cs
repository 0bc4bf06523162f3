namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Predicate for checking whether a <see cref="SplDocument"/> shall be part of a filtered or mapped document service.
	/// </summary>
	public interface ISplDocumentPredicate
	{
		/// <summary>
		/// Checks whether the document matches this predicate.
		/// </summary>
		/// <param name="document">Document to check.</param>
		/// <returns><c>true</c> if the document matches the predicate, <c>false</c> otherwise.</returns>
		bool Matches(SplDocument document);
	}
}
