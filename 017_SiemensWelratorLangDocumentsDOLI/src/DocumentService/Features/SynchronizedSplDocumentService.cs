/*
 * Passes each document call to another service while holding a lock on a caller-supplied object. A
 * caller that gives the same object to several wrappers lets one thread at a time into all of
 * them. Notifications and IsReadOnly are forwarded without taking the lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	/// <summary>
	/// Document service that passes each call on while it holds a lock on a shared object, so that
	/// one thread at a time uses the service behind it. The documents are fetched under the lock.
	/// </summary>
	internal class SynchronizedSplDocumentService : ISplDocumentService
	{
		private readonly ISplDocumentService m_Implementation;
		private readonly object m_SyncRoot;

		public SynchronizedSplDocumentService(ISplDocumentService implementation, object syncRoot)
		{
			m_Implementation = implementation ?? throw new ArgumentNullException(nameof(implementation));
			// A C# lock can be re-entered by the thread that holds it, so a wrapped service that
			// locks the same object on the same thread does not block itself.
			m_SyncRoot = syncRoot ?? throw new ArgumentNullException(nameof(syncRoot));
		}

		public ISplDocumentNotificationService Notifications => m_Implementation.Notifications;

		public bool IsReadOnly => m_Implementation.IsReadOnly;

		public IEnumerable<SplDocument> GetDocuments()
		{
			lock (m_SyncRoot)
			{
				// ToList runs the enumeration while the lock is held; a lazy sequence returned as
				// it is would be enumerated only after the lock is released.
				return m_Implementation.GetDocuments().ToList();
			}
		}

		public SplDocument GetDocument(SplDocumentId id)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.GetDocument(id);
			}
		}

		public bool TryGetDocument(SplDocumentId id, out SplDocument document)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.TryGetDocument(id, out document);
			}
		}

		public SplDocument CreateDocument(string name, IReadOnlyList<string> path = null)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.CreateDocument(name, path);
			}
		}

		public void DeleteDocument(SplDocumentId id)
		{
			lock (m_SyncRoot)
			{
				m_Implementation.DeleteDocument(id);
			}
		}

		public SplDocument RenameDocument(SplDocumentId id, string newName, IReadOnlyList<string> newPath)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.RenameDocument(id, newName, newPath);
			}
		}

		public SplDocument WriteContent(SplDocumentId id, Stream content)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.WriteContent(id, content);
			}
		}

		public Stream ReadContent(SplDocumentId id)
		{
			lock (m_SyncRoot)
			{
				// Only the call that returns the stream is locked; reading from it happens after
				// the lock is released.
				return m_Implementation.ReadContent(id);
			}
		}

		public bool TryReadContent(SplDocumentId id, out Stream content)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.TryReadContent(id, out content);
			}
		}

		public string GetUniqueDocumentName(string proposedName, IReadOnlyList<string> path = null)
		{
			lock (m_SyncRoot)
			{
				return m_Implementation.GetUniqueDocumentName(proposedName, path);
			}
		}
	}
}
