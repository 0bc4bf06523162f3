using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications;
using Siemens.Welrator.Lang.Documents.DOLInternal.Logging;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
	/// <summary>
	/// Creates the document services of one document storage. Each service is the storage with
	/// features applied: the one of the lowest priority number first, next to the storage, the
	/// predicate (priority 100) last, so that callers of a filtered service work in its mapped terms
	/// and every other feature sees the storage's own names and paths.
	/// </summary>
	public sealed class SplDocumentServiceFactory : ISplDocumentServiceFactoryInternal
	{
		private readonly SplDocumentIdProvider m_IdProvider = new SplDocumentIdProvider();
		private readonly DocumentLogForwarder m_LoggerForwarder = new DocumentLogForwarder();
		private readonly object m_SyncRoot = new object();
		private readonly INameMatcher m_NameMatcher;
		private readonly ISplDocumentService m_Storage;

		/// <summary>
		/// Initializes a new instance of the <see cref="SplDocumentServiceFactory"/> class over an empty storage.
		/// </summary>
		/// <param name="nameMatcher">The naming rules of the name validation feature; <c>null</c> for <see cref="NameMatcher"/>.</param>
		/// <param name="isReadOnly">Whether the storage can't be changed.</param>
		public SplDocumentServiceFactory(INameMatcher nameMatcher = null, bool isReadOnly = false)
		{
			m_NameMatcher = nameMatcher ?? new NameMatcher();
			m_Storage = new SplDocumentService(m_IdProvider, isReadOnly);
		}

		/// <summary>
		/// Gets the forwarder that takes the log records of the document services to the registered logs.
		/// </summary>
		public DocumentLogForwarder LoggerForwarder => m_LoggerForwarder;

		IDocumentLogIntegration ISplDocumentServiceFactoryInternal.LoggerForwarder => m_LoggerForwarder;

		SplDocumentIdProvider ISplDocumentServiceFactoryInternal.IdProvider => m_IdProvider;

		/// <inheritdoc/>
		public ISplDocumentService Create(ISplDocumentPredicate predicate, DocumentServiceFeatures features = DocumentServiceFeatures.None)
		{
			return CreateFeaturedService(CreateFeatures(features).Concat(new[] { CreatePredicateFeature(predicate) }));
		}

		/// <inheritdoc/>
		public ISplDocumentService CreateFeaturedService(IEnumerable<IFeature> features)
		{
			var service = m_Storage;
			foreach (var feature in PickFeatures(features))
			{
				service = feature.Apply(service);
			}

			return service;
		}

		/// <inheritdoc/>
		public ISplDocumentService CreateGlobalService(DocumentServiceFeatures features = DocumentServiceFeatures.None)
		{
			return CreateFeaturedService(CreateFeatures(features));
		}

		/// <summary>
		/// Creates the feature objects of the given features.
		/// </summary>
		/// <param name="features">The features.</param>
		/// <returns>The feature objects.</returns>
		public IList<IFeature> CreateFeatures(DocumentServiceFeatures features)
		{
			var result = new List<IFeature>();
			if (features.HasFlag(DocumentServiceFeatures.ThreadSynchronization))
			{
				result.Add(new ThreadSynchronizationFeature(m_SyncRoot));
			}

			if (features.HasFlag(DocumentServiceFeatures.NameValidation))
			{
				result.Add(new NameValidationFeature(m_NameMatcher));
			}

			return result;
		}

		/// <summary>
		/// Creates the feature that filters a service by the given predicate.
		/// </summary>
		/// <param name="predicate">The predicate.</param>
		/// <returns>The feature.</returns>
		public IFeature CreatePredicateFeature(ISplDocumentPredicate predicate)
		{
			return new PredicateFeature(predicate ?? throw new ArgumentNullException(nameof(predicate)));
		}

		/// <summary>
		/// Picks the features to apply, in the order they are applied: equal features once, by
		/// ascending priority number; features of the same priority in the order given.
		/// </summary>
		/// <param name="features">The features.</param>
		/// <returns>The features in the order to apply them.</returns>
		public static IList<IFeature> PickFeatures(IEnumerable<IFeature> features)
		{
			return features.Distinct().OrderBy(feature => feature.Priority).ToList();
		}
	}
}
