/*
 * Wraps another document service and exposes only the documents its predicate matches. Each
 * document that leaves this class is passed through Map, and each incoming name and path is passed
 * through MapReverse before it reaches the wrapped service. Every id-based operation first checks
 * scope with this class's own TryGetDocument, so an id that exists below but fails the predicate
 * is refused here with ArgumentException, just like an unknown id. Notifications are built lazily
 * on first access. At that moment the broker's constructor enumerates this service's GetDocuments,
 * so its set of matching ids starts from the filtered view.
 */
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Filtering
{
    /// <summary>
    /// Document Service that takes an <see cref="ISplDocumentPredicate"/> and applies it as a filter to the properties <see cref="SplDocument.Name"/> and <see cref="SplDocument.Path"/> of all members and all accessed <see cref="SplDocument"/>s.
    /// </summary>
    internal class FilteringSplDocumentService : ISplDocumentService
    {
        /// <summary>
        /// The wrapped service does all storage and content work; this class only decides scope and
        /// maps names and paths.
        /// </summary>
        private readonly ISplDocumentService m_Implementation;
        /// <summary>
        /// Decides scope through Matches and translates names and paths through the Map and
        /// MapReverse extensions.
        /// </summary>
        private readonly ISplDocumentPredicate m_Predicate;
        /// <summary>
        /// Stays null until Notifications is first read and is then reused; it is not readonly
        /// because it is filled lazily.
        /// </summary>
        private ISplDocumentNotificationService m_NotificationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilteringSplDocumentService"/> class.
        /// </summary>
        /// <param name="implementation">The document service implementation to decorate.</param>
        /// <param name="predicate">The predicate to apply.</param>
        /// <exception cref="ArgumentNullException"><paramref name="implementation"/> or <paramref name="predicate"/> is null</exception>
        public FilteringSplDocumentService(ISplDocumentService implementation, ISplDocumentPredicate predicate)
        {
            this.m_Implementation = implementation ?? throw new ArgumentNullException(nameof(implementation));
            this.m_Predicate = predicate ?? throw new ArgumentNullException(nameof(predicate));
        }

        /// <inheritdoc/>
        public ISplDocumentNotificationService Notifications => this.m_NotificationService ?? ( this.m_NotificationService = new FilteringSplDocumentNotificationBroker(this.m_Implementation.Notifications, m_Predicate, this) );

        /// <inheritdoc/>
        public bool IsReadOnly => this.m_Implementation.IsReadOnly;

        /// <inheritdoc/>
        public IEnumerable<SplDocument> GetDocuments()
        {
            // Iterator method: nothing is read from the wrapped service until the caller
            // enumerates, and each new enumeration queries it again.
            foreach (var doc in this.m_Implementation.GetDocuments())
            {
                if (m_Predicate.Matches(doc))
                {
                    yield return doc.Map(m_Predicate);
                }
            }
        }

        /// <inheritdoc/>
        public SplDocument GetDocument(SplDocumentId id)
        {
            // Rejected up front so that Invalid never reaches the wrapped service as a lookup key.
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            var implementationResult = m_Implementation.GetDocument(id);
            // A document that exists below but fails the predicate falls through to the same
            // exception as one outside scope.
            if (this.m_Predicate.Matches(implementationResult))
            {
                return implementationResult.Map(m_Predicate);
            }

            throw new ArgumentException($"No document in scope for id: {id}");
        }

        /// <inheritdoc/>
        public bool TryGetDocument(SplDocumentId id, out SplDocument document)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            // Short-circuit: the predicate runs only when the wrapped lookup succeeded, so it
            // never sees an absent document.
            if (this.m_Implementation.TryGetDocument(id, out var doc) && m_Predicate.Matches(doc))
            {
                document = doc.Map(m_Predicate);
                return true;
            }

            document = null;
            return false;
        }

        /// <inheritdoc/>
        public SplDocument CreateDocument(string name, IReadOnlyList<string> path = null)
        {
            // The proposal carries SplDocumentId.Invalid because it only carries name and path
            // through MapReverse. A null path becomes an empty list, since the SplDocument
            // constructor throws on null.
            var docProposed = new SplDocument(SplDocumentId.Invalid, name, path ?? Array.Empty<string>());
            var docProposedMapped = docProposed.MapReverse(m_Predicate);

            // Scope is checked on the reverse-mapped form, which is the form the wrapped service
            // will store; the created document is mapped back for the caller.
            if (m_Predicate.Matches(docProposedMapped))
            {
                return this.m_Implementation.CreateDocument(name: docProposedMapped.Name, path: docProposedMapped.Path).Map(m_Predicate);
            }

            throw new ArgumentException($"Name '{docProposedMapped.Name}' or path '{docProposedMapped.Path}' not in scope of the document service.");
        }

        /// <inheritdoc/>
        public void DeleteDocument(SplDocumentId id)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            // Reuses TryGetDocument as the scope check, so deleting an out-of-scope id throws
            // instead of removing a document this view does not show.
            if (TryGetDocument(id, out var _))
            {
                this.m_Implementation.DeleteDocument(id);
            }
            else
            {
                throw new ArgumentException($"No document in scope for id: {id}");
            }
        }

        /// <inheritdoc/>
        public SplDocument WriteContent(SplDocumentId id, System.IO.Stream content)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            if (TryGetDocument(id, out var _))
            {
                // The wrapped service returns the document in its own terms, so it is mapped
                // before it is returned.
                return m_Implementation.WriteContent(id, content).Map(m_Predicate);
            }

            throw new ArgumentException($"No document in scope for id: {id}");
        }

        /// <inheritdoc/>
        public SplDocument RenameDocument(SplDocumentId id, string newName, IReadOnlyList<string> newPath)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            // oldDoc is the mapped view, so its Path is in filtered terms and goes through
            // MapReverse below together with newName.
            if (TryGetDocument(id, out var oldDoc))
            {
                // Invalid id, because this document only carries the proposed name and path
                // through MapReverse. A null newPath keeps the current path.
                var newDoc = new SplDocument(SplDocumentId.Invalid, newName, newPath ?? oldDoc.Path);
                var newDocMapped = newDoc.MapReverse(m_Predicate);

                // The target name and path must also match the predicate, so a rename cannot move
                // a document out of this view.
                if (m_Predicate.Matches(newDocMapped))
                {
                    // all ok
                    return this.m_Implementation.RenameDocument(id, newDocMapped.Name, newDocMapped.Path).Map(m_Predicate);
                }

                throw new ArgumentException($"Name '{newDocMapped.Name}' or path '{newDocMapped.Path}' not in scope of the document service.");
            }

            throw new ArgumentException($"No document in scope for id: {id}");
        }

        /// <inheritdoc/>
        public System.IO.Stream ReadContent(SplDocumentId id)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            if (TryGetDocument(id, out var _))
            {
                // The stream is returned unchanged; only names and paths are mapped, never
                // content.
                return this.m_Implementation.ReadContent(id);
            }

            throw new ArgumentException($"No document in scope for id: {id}");
        }

        /// <inheritdoc/>
        public bool TryReadContent(SplDocumentId id, out System.IO.Stream content)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            // Only an in-scope document reaches the wrapped TryReadContent, and its result and
            // stream are passed on unchanged.
            if (TryGetDocument(id, out var _))
            {
                return m_Implementation.TryReadContent(id, out content);
            }

            content = null;
            return false;
        }

        /// <inheritdoc/>
        public string GetUniqueDocumentName(string proposedName, IReadOnlyList<string> path = null)
        {
            var doc = new SplDocument(SplDocumentId.Invalid, proposedName, path ?? Array.Empty<string>());
            // Reverse-mapped so that uniqueness is checked against the implementation's own names.
            // The result is mapped back so the caller sees it in filtered terms.
            doc = doc.MapReverse(m_Predicate);

            var uniqueName = this.m_Implementation.GetUniqueDocumentName(doc.Name, doc.Path);
            // Only the name is taken back; the Invalid id and the reverse-mapped path exist just
            // to carry it through Map.
            return new SplDocument(SplDocumentId.Invalid, uniqueName, doc.Path).Map(m_Predicate).Name;
        }
    }
}
