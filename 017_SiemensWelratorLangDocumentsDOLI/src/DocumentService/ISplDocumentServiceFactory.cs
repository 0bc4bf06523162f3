using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Factory that provides a configured <see cref="ISplDocumentService"/> for application usage.
	/// </summary>
	public interface ISplDocumentServiceFactory
	{
		/// <summary>
		/// Creates an instance of a <see cref="ISplDocumentService"/> with the given predicate.
		/// With given features.
		/// </summary>
		/// <param name="predicate">Instance of a <see cref="ISplDocumentPredicate"/>.</param>
		/// <param name="features">Features to be used.</param>
		/// <returns>Instance of a <see cref="ISplDocumentService"/>.</returns>
		ISplDocumentService Create(ISplDocumentPredicate predicate, DocumentServiceFeatures features = DocumentServiceFeatures.None);

		/// <summary>
		/// Creates an instance of a <see cref="ISplDocumentService"/> with the given list of features.
		/// </summary>
		/// <param name="features">List of <see cref="IFeature"/> to take into account.</param>
		/// <returns>Instance of a <see cref="ISplDocumentService"/>.</returns>
		ISplDocumentService CreateFeaturedService(IEnumerable<IFeature> features);

		/// <summary>
		/// Creates an instance of a <see cref="ISplDocumentService"/> with filter predicates that all documents are accepted.
		/// With given features.
		/// </summary>
		/// <param name="features">Features which should be used.</param>
		/// <returns>Instance of a <see cref="ISplDocumentService"/>.</returns>
		ISplDocumentService CreateGlobalService(DocumentServiceFeatures features = DocumentServiceFeatures.None);
	}
}
