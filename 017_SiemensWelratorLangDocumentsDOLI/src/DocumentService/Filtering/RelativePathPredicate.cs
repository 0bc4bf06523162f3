using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering
{
	/// <summary>
	/// Predicate for the documents below a path, such as the folder of one unit. It maps their paths
	/// to paths relative to it. Path segments are compared ignoring case.
	/// </summary>
	public sealed class RelativePathPredicate : ISplDocumentPredicate, ISplDocumentPredicateInternal
	{
		private readonly IReadOnlyList<string> m_BasePath;

		/// <summary>
		/// Initializes a new instance of the <see cref="RelativePathPredicate"/> class.
		/// </summary>
		/// <param name="basePath">The path the documents are below.</param>
		/// <exception cref="ArgumentNullException"><paramref name="basePath"/> is null.</exception>
		public RelativePathPredicate(IReadOnlyList<string> basePath)
		{
			m_BasePath = basePath ?? throw new ArgumentNullException(nameof(basePath));
		}

		/// <inheritdoc/>
		public bool Matches(SplDocument document)
		{
			return document.Path.Count >= m_BasePath.Count
				&& document.Path.Take(m_BasePath.Count).SequenceEqual(m_BasePath, StringComparer.OrdinalIgnoreCase);
		}

		SplDocument ISplDocumentPredicateInternal.Map(SplDocument document)
		{
			return Matches(document) ? WithPath(document, document.Path.Skip(m_BasePath.Count).ToArray()) : null;
		}

		SplDocument ISplDocumentPredicateInternal.MapReverse(SplDocument document)
		{
			return WithPath(document, m_BasePath.Concat(document.Path).ToArray());
		}

		private static SplDocument WithPath(SplDocument document, IReadOnlyList<string> path)
		{
			// Stored documents keep their attributes; proposed ones (invalid id) have none.
			return document.Id == SplDocumentId.Invalid
				? new SplDocument(document.Id, document.Name, path)
				: new SplDocument(document.Id, new DocumentInfo(document.Name, path, document.Attributes));
		}
	}
}
