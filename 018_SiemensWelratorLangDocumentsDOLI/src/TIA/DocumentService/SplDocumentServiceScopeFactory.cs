using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Filtering;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService
{
	/// <summary>
	/// Creates the document services of a project's documents, by predicate or by
	/// <see cref="ISplDocumentScope">scope</see>, over one document service factory.
	/// </summary>
	public sealed class SplDocumentServiceScopeFactory : ISplDocumentServiceTiaFactory
	{
		private readonly ISplDocumentServiceFactory m_Factory;
		private readonly IPredicateFactory m_Predicates = new PredicateFactory();

		/// <summary>
		/// Initializes a new instance of the <see cref="SplDocumentServiceScopeFactory" /> class.
		/// </summary>
		/// <param name="factory">The factory of the project's document services.</param>
		public SplDocumentServiceScopeFactory(ISplDocumentServiceFactory factory)
		{
			m_Factory = factory ?? throw new ArgumentNullException(nameof(factory));
		}

		/// <inheritdoc />
		public ISplDocumentService Create(ISplDocumentScope scope)
		{
			return m_Factory.Create(m_Predicates.GetScopePredicate(scope ?? throw new ArgumentNullException(nameof(scope))));
		}

		/// <inheritdoc />
		public ISplDocumentService Create(ISplDocumentPredicate predicate, DocumentServiceFeatures features = DocumentServiceFeatures.None) => m_Factory.Create(predicate, features);

		/// <inheritdoc />
		public ISplDocumentService CreateFeaturedService(IEnumerable<IFeature> features) => m_Factory.CreateFeaturedService(features);

		/// <inheritdoc />
		public ISplDocumentService CreateGlobalService(DocumentServiceFeatures features = DocumentServiceFeatures.None) => m_Factory.CreateGlobalService(features);
	}
}
