/*
 * Keeps documents in memory, each under the id that the id provider gives its name and path, along
 * with optional byte content. Every write method first checks for read-only. Each change then goes
 * to the notification broker: one change for a create or a content write, and one batch for a
 * delete or rename. Delete and rename also act on every document whose path lies below the target,
 * found by a path-prefix match that ignores case, and each moved or removed name is reported to
 * the id provider. Content is copied in as a byte array and read back through read-only streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Notifications;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core
{
	/// <summary>
	/// The document service all services of a <see cref="SplDocumentServiceFactory"/> are built on:
	/// it holds the documents with their content and raises a notification for each change. It is
	/// not thread-safe; the thread synchronization feature makes it so.
	/// </summary>
	internal sealed class SplDocumentService : ISplDocumentService
	{
		private readonly SplDocumentIdProvider m_IdProvider;
		private readonly SplDocumentNotificationBroker m_Notifications = new SplDocumentNotificationBroker();
		/// <summary>
		/// Entries are mutable, so a rename changes a document's Info in place and its id stays the
		/// same.
		/// </summary>
		private readonly Dictionary<SplDocumentId, Entry> m_Documents = new Dictionary<SplDocumentId, Entry>();

		/// <summary>
		/// Initializes a new instance of the <see cref="SplDocumentService"/> class.
		/// </summary>
		/// <param name="idProvider">Gives the documents their ids.</param>
		/// <param name="isReadOnly">Whether documents can't be created, changed or deleted.</param>
		public SplDocumentService(SplDocumentIdProvider idProvider, bool isReadOnly = false)
		{
			m_IdProvider = idProvider ?? throw new ArgumentNullException(nameof(idProvider));
			this.IsReadOnly = isReadOnly;
		}

		/// <inheritdoc/>
		public ISplDocumentNotificationService Notifications => m_Notifications;

		/// <inheritdoc/>
		public bool IsReadOnly { get; }

		/// <inheritdoc/>
		public IEnumerable<SplDocument> GetDocuments()
		{
			// A snapshot list: adding or removing documents later does not change what a caller
			// got, and each SplDocument is built anew.
			return m_Documents.Select(pair => new SplDocument(pair.Key, pair.Value.Info)).ToList();
		}

		/// <inheritdoc/>
		public SplDocument GetDocument(SplDocumentId id)
		{
			if (TryGetDocument(id, out var document))
			{
				return document;
			}

			throw new ArgumentException($"No document for id: {id}", nameof(id));
		}

		/// <inheritdoc/>
		public bool TryGetDocument(SplDocumentId id, out SplDocument document)
		{
			// Builds a new SplDocument from the entry's current Info, so it shows the latest name
			// and path.
			document = m_Documents.TryGetValue(id, out var entry) ? new SplDocument(id, entry.Info) : null;
			return document != null;
		}

		/// <inheritdoc/>
		public SplDocument CreateDocument(string name, IReadOnlyList<string> path = null)
		{
			// The order matters: the name is checked before the id provider is asked for an id, so
			// a taken name never reaches it.
			CheckWritable();
			var info = new DocumentInfo(name, path ?? Array.Empty<string>());
			CheckNotExisting(info);

			var id = m_IdProvider.GetOrCreateId(info);
			m_Documents.Add(id, new Entry(info));
			var document = new SplDocument(id, info);
			Notify(new SplDocumentChange(document, SplDocumentChanges.Create));
			return document;
		}

		/// <inheritdoc/>
		public void DeleteDocument(SplDocumentId id)
		{
			CheckWritable();
			var document = GetDocument(id);
			var deleted = new List<ISplDocumentChange>();
			// ToList copies the matches first, since removing from the dictionary while
			// enumerating it would throw.
			foreach (var pair in m_Documents.Where(pair => pair.Key == id || IsBelow(pair.Value.Info, document)).ToList())
			{
				m_Documents.Remove(pair.Key);
				m_IdProvider.Remove(pair.Value.Info);
				deleted.Add(new SplDocumentChange(new SplDocument(pair.Key, pair.Value.Info), SplDocumentChanges.Delete));
			}

			// Sub-documents are deleted together with the target and reported in the same batch;
			// deleting A also removes a document whose path is A/B.
			m_Notifications.Notify(deleted, SplDocumentChangeScope.Normal);
		}

		/// <inheritdoc/>
		public SplDocument RenameDocument(SplDocumentId id, string newName, IReadOnlyList<string> newPath)
		{
			CheckWritable();
			var document = GetDocument(id);
			// A null new path keeps the old one, so the call then only renames. The attributes are
			// carried over.
			var info = new DocumentInfo(newName, newPath ?? document.Path, document.Attributes);
			CheckNotExisting(info, id);

			// Sub-documents keep their path below the renamed document.
			var oldFullPath = document.Path.Concat(new[] { document.Name }).ToArray();
			var newFullPath = info.Path.Concat(new[] { info.Name }).ToArray();
			var renamed = new List<ISplDocumentChange>();
			foreach (var pair in m_Documents.Where(pair => pair.Key == id || IsBelow(pair.Value.Info, document)).ToList())
			{
				var oldInfo = pair.Value.Info;
				// Example: A in folder P renamed to B in folder Q gives oldFullPath P/A and
				// newFullPath Q/B. A child at path P/A/X moves to Q/B/X, because Skip drops the
				// two old leading parts.
				var newInfo = pair.Key == id ? info : new DocumentInfo(oldInfo.Name, newFullPath.Concat(oldInfo.Path.Skip(oldFullPath.Length)).ToArray(), oldInfo.Attributes);
				// The provider moves the name first, so the id lookup follows the new path before
				// the entry shows it.
				m_IdProvider.Move(oldInfo, newInfo);
				pair.Value.Info = newInfo;
				renamed.Add(new SplDocumentChange(new SplDocument(pair.Key, newInfo), SplDocumentChanges.Rename, new SplDocument(pair.Key, oldInfo)));
			}

			m_Notifications.Notify(renamed, SplDocumentChangeScope.Normal);
			return new SplDocument(id, info);
		}

		/// <inheritdoc/>
		public SplDocument WriteContent(SplDocumentId id, Stream content)
		{
			CheckWritable();
			var document = GetDocument(id);
			// The stream is read from its current position into a private array. The caller may
			// dispose it afterwards.
			byte[] bytes = null;
			if (content != null)
			{
				using (var buffer = new MemoryStream())
				{
					content.CopyTo(buffer);
					bytes = buffer.ToArray();
				}
			}

			// A null stream stores no content, so ReadContent then returns null; DataModified is
			// raised either way.
			m_Documents[id].Content = bytes;
			Notify(new SplDocumentChange(document, SplDocumentChanges.DataModified));
			return document;
		}

		/// <inheritdoc/>
		public Stream ReadContent(SplDocumentId id)
		{
			// Called only for its ArgumentException on an unknown id.
			GetDocument(id);
			var content = m_Documents[id].Content;
			// Each read gets its own non-writable stream over the stored array, so readers can't
			// change the content.
			return content is null ? null : new MemoryStream(content, false);
		}

		/// <inheritdoc/>
		public bool TryReadContent(SplDocumentId id, out Stream content)
		{
			// Returns false both for an unknown id and for a document with no content.
			content = m_Documents.TryGetValue(id, out var entry) && entry.Content != null ? new MemoryStream(entry.Content, false) : null;
			return content != null;
		}

		/// <inheritdoc/>
		public string GetUniqueDocumentName(string proposedName, IReadOnlyList<string> path = null)
		{
			if (proposedName is null)
			{
				throw new ArgumentNullException(nameof(proposedName));
			}

			if (proposedName.Length == 0)
			{
				throw new ArgumentException("The proposed name is empty.", nameof(proposedName));
			}

			path = path ?? Array.Empty<string>();
			string name = proposedName;
			// The suffix is always added to the proposed name: if Main and Main_1 are taken, the
			// result is Main_2.
			for (int i = 1; Exists(new DocumentInfo(name, path)); i++)
			{
				name = $"{proposedName}_{i}";
			}

			return name;
		}

		private bool Exists(DocumentInfo info, SplDocumentId except = default)
		{
			// A name counts as taken only if the provider knows it, its id still has an entry
			// here, and that id is not the excepted one.
			return m_IdProvider.TryGetId(info, out var id) && id != except && m_Documents.ContainsKey(id);
		}

		/// <summary>
		/// Refuses a name that is taken; <paramref name="except"/> is a document being renamed, which may
		/// keep its name in another case of its path.
		/// </summary>
		private void CheckNotExisting(DocumentInfo info, SplDocumentId except = default)
		{
			if (Exists(info, except))
			{
				throw new ArgumentException($"Document '{info.Name}' already exists in path '{string.Join("/", info.Path)}'.");
			}
		}

		private void CheckWritable()
		{
			if (this.IsReadOnly)
			{
				throw new InvalidOperationException("The document service is read-only.");
			}
		}

		private void Notify(ISplDocumentChange change)
		{
			m_Notifications.Notify(new[] { change }, SplDocumentChangeScope.Normal);
		}

		/// <summary>
		/// Whether a document lies below another one, which is then its folder.
		/// </summary>
		private static bool IsBelow(DocumentInfo info, SplDocument folder)
		{
			var folderPath = folder.Path.Concat(new[] { folder.Name }).ToArray();
			// The count check lets a shorter path fail early. Folder P/A with path P/A has child
			// path p/a/X below it, because case is ignored.
			return info.Path.Count >= folderPath.Length
				&& info.Path.Take(folderPath.Length).SequenceEqual(folderPath, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Content stays null until WriteContent stores bytes.
		/// </summary>
		private sealed class Entry
		{
			public Entry(DocumentInfo info)
			{
				this.Info = info;
			}

			public DocumentInfo Info { get; set; }

			public byte[] Content { get; set; }
		}
	}
}
