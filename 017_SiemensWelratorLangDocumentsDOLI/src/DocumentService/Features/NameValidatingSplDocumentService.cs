/*
 * Checks names before they reach another document service, and passes every other call through
 * unchanged. CreateDocument and RenameDocument both call Validate before the wrapped service, so
 * an ArgumentException is thrown before that service is touched and nothing is created or renamed.
 * The name is checked before the path, so a call with both a bad name and a bad unit reports the
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	/// <summary>
	/// Document service that refuses to create or rename a document to a name that is no PLC name,
	/// or into a path whose first segment (the unit) is no unit name, as the
	/// <see cref="INameMatcher"/> says. Everything else is passed on.
	/// </summary>
	internal class NameValidatingSplDocumentService : ISplDocumentService
	{
		private readonly ISplDocumentService m_Implementation;
		private readonly INameMatcher m_NameMatcher;

		/// <summary>
		/// Both arguments are checked for null here, so the forwarding members need no checks of
		/// their own.
		/// </summary>
		public NameValidatingSplDocumentService(ISplDocumentService implementation, INameMatcher nameMatcher)
		{
			m_Implementation = implementation ?? throw new ArgumentNullException(nameof(implementation));
			m_NameMatcher = nameMatcher ?? throw new ArgumentNullException(nameof(nameMatcher));
		}

		public ISplDocumentNotificationService Notifications => m_Implementation.Notifications;

		public bool IsReadOnly => m_Implementation.IsReadOnly;

		public IEnumerable<SplDocument> GetDocuments() => m_Implementation.GetDocuments();

		public SplDocument GetDocument(SplDocumentId id) => m_Implementation.GetDocument(id);

		public bool TryGetDocument(SplDocumentId id, out SplDocument document) => m_Implementation.TryGetDocument(id, out document);

		public SplDocument CreateDocument(string name, IReadOnlyList<string> path = null)
		{
			Validate(name, path);
			return m_Implementation.CreateDocument(name, path);
		}

		public void DeleteDocument(SplDocumentId id) => m_Implementation.DeleteDocument(id);

		public SplDocument RenameDocument(SplDocumentId id, string newName, IReadOnlyList<string> newPath)
		{
			Validate(newName, newPath);
			return m_Implementation.RenameDocument(id, newName, newPath);
		}

		public SplDocument WriteContent(SplDocumentId id, Stream content) => m_Implementation.WriteContent(id, content);

		public Stream ReadContent(SplDocumentId id) => m_Implementation.ReadContent(id);

		public bool TryReadContent(SplDocumentId id, out Stream content) => m_Implementation.TryReadContent(id, out content);

		public string GetUniqueDocumentName(string proposedName, IReadOnlyList<string> path = null) => m_Implementation.GetUniqueDocumentName(proposedName, path);

		private void Validate(string name, IReadOnlyList<string> path)
		{
			// With NameMatcher a null name fails this check, and the interpolated message then
			// reads "'' is not a valid PLC name.".
			if (!m_NameMatcher.MatchesPlcName(name))
			{
				throw new ArgumentException($"'{name}' is not a valid PLC name.", nameof(name));
			}

			// A null or empty path skips the unit check, and only the first segment is checked:
			// for ["Unit_1", "9bad"] only "Unit_1" goes to MatchesUnitName, so the call passes on.
			if (path != null && path.Count > 0 && !m_NameMatcher.MatchesUnitName(path[0]))
			{
				throw new ArgumentException($"'{path[0]}' is not a valid unit name.", nameof(path));
			}
		}
	}
}
