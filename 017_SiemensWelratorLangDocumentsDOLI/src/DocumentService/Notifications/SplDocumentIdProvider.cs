using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications
{
	/// <summary>
	/// Gives the stored documents their ids: one id per path and name, kept when the document is
	/// renamed. Path segments are compared ignoring case, names ordinal.
	/// </summary>
	internal sealed class SplDocumentIdProvider
	{
		private readonly Dictionary<string, SplDocumentId> m_Ids = new Dictionary<string, SplDocumentId>(StringComparer.Ordinal);

		/// <summary>
		/// Gets the id of a document, or a new id when the document has none yet.
		/// </summary>
		/// <param name="info">The document.</param>
		/// <returns>The id.</returns>
		public SplDocumentId GetOrCreateId(DocumentInfo info)
		{
			lock (m_Ids)
			{
				string key = Key(info);
				if (!m_Ids.TryGetValue(key, out var id))
				{
					id = SplDocumentId.New();
					m_Ids.Add(key, id);
				}

				return id;
			}
		}

		/// <summary>
		/// Gets the id of a document if it has one.
		/// </summary>
		/// <param name="info">The document.</param>
		/// <param name="id">Receives the id.</param>
		/// <returns><c>true</c> if the document has an id.</returns>
		public bool TryGetId(DocumentInfo info, out SplDocumentId id)
		{
			lock (m_Ids)
			{
				return m_Ids.TryGetValue(Key(info), out id);
			}
		}

		/// <summary>
		/// Moves the id of a renamed document to its new path and name.
		/// </summary>
		/// <param name="from">The document before the rename.</param>
		/// <param name="to">The document after the rename.</param>
		public void Move(DocumentInfo from, DocumentInfo to)
		{
			lock (m_Ids)
			{
				string key = Key(from);
				var id = m_Ids[key];
				m_Ids.Remove(key);
				m_Ids[Key(to)] = id;
			}
		}

		/// <summary>
		/// Drops the id of a deleted document.
		/// </summary>
		/// <param name="info">The document.</param>
		public void Remove(DocumentInfo info)
		{
			lock (m_Ids)
			{
				m_Ids.Remove(Key(info));
			}
		}

		private static string Key(DocumentInfo info)
		{
			return string.Concat(info.Path.Select(segment => segment.ToUpperInvariant() + "\0")) + info.Name;
		}
	}
}
