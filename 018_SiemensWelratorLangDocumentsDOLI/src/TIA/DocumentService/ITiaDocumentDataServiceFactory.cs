using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Describes the predicate to <see cref="ITiaDocumentData"/>.
	/// </summary>
	/// <param name="data">The document data.</param>
	/// <returns><code>true</code> if element matches the predicate; otherwise <code>false</code>.</returns>
	public delegate bool TiaDocumentDataPredicate(ITiaDocumentData data);

	/// <summary>
	/// Describes the factory for <see cref="ITiaDocumentDataService"/>.
	/// </summary>
	public interface ITiaDocumentDataServiceFactory
	{
		/// <summary>
		/// Creates a new instance of <see cref="ITiaDocumentDataService"/>.
		/// </summary>
		/// <param name="rootPlc">The root PLC. Used to determine the document handle.</param>
		/// <param name="predicate">Filters documents by type or name.</param>
		/// <returns>Created instance.</returns>
		ITiaDocumentDataService Create(ICoreObject rootPlc, TiaDocumentDataPredicate predicate);
	}
}
