using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Provides access to <see cref="ITiaDocumentData"/> objects.
	/// </summary>
	public interface ITiaDocumentDataService
	{
		/// <summary>
		/// Gets the contained documents.
		/// </summary>
		/// <returns>The documents.</returns>
		IEnumerable<ITiaDocumentData> GetDocuments();
	}
}
