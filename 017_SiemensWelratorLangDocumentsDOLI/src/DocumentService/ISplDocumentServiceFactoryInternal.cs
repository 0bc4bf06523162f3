/*
 * Extends the public factory with members that build IFeature objects from flag values or from a
 * predicate, and exposes a log forwarder and a document id provider.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	internal interface ISplDocumentServiceFactoryInternal : ISplDocumentServiceFactory
	{
		IList<IFeature> CreateFeatures(DocumentServiceFeatures features);
		IFeature CreatePredicateFeature(ISplDocumentPredicate predicate);

		IDocumentLogIntegration LoggerForwarder { get; }

		SplDocumentIdProvider IdProvider { get; }
	}
}
