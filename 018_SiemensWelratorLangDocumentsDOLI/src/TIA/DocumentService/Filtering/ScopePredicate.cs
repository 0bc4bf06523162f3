using System;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Filtering
{
	/// <summary>
	/// A predicate of <see cref="PredicateFactory" />: a test of the document, and optionally the path the
	/// documents it passes are mapped relative to.
	/// </summary>
	internal sealed class ScopePredicate : ISplDocumentPredicate, ISplDocumentPredicateInternal
	{
		private readonly Func<SplDocument, bool> m_Matches;
		private readonly ISplDocumentPredicateInternal m_Mapping;

		/// <summary>
		/// Initializes a new instance of the <see cref="ScopePredicate" /> class.
		/// </summary>
		/// <param name="matches">The test of a document, in the terms of the unfiltered service.</param>
		/// <param name="mapping">Maps the documents that pass; <c>null</c> leaves them as they are.</param>
		public ScopePredicate(Func<SplDocument, bool> matches, RelativePathPredicate mapping = null)
		{
			m_Matches = matches;
			m_Mapping = mapping;
		}

		public bool Matches(SplDocument document) => m_Matches(document);

		public SplDocument Map(SplDocument document) => !Matches(document) ? null : m_Mapping == null ? document : m_Mapping.Map(document);

		public SplDocument MapReverse(SplDocument document) => m_Mapping == null ? document : m_Mapping.MapReverse(document);
	}
}
