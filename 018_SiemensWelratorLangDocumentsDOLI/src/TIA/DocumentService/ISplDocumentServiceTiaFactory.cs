using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Describes the factory that creates <see cref="ISplDocumentService"/> instances for a given <see cref="ISplDocumentScope"/>.
	/// </summary>
	public interface ISplDocumentServiceTiaFactory : ISplDocumentServiceFactory
	{
		/// <summary>
		/// Creates a document service for the given scope.
		/// </summary>
		/// <param name="scope">The scope of the documents.</param>
		/// <returns>Created instance.</returns>
		ISplDocumentService Create(ISplDocumentScope scope);
	}
}
