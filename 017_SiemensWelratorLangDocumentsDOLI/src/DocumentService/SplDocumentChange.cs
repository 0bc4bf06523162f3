using System;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
    /// <summary>
    /// Provides information about a document change.
    /// </summary>
    public sealed class SplDocumentChange : ISplDocumentChangeInternal, ISplDocumentChange
    {
        /// <summary>
        /// Set only through the internal constructor. With the public constructor it keeps the
        /// enum's default value.
        /// </summary>
        private readonly SplDocumentExtendedChanges m_ExtendedChanges;

        /// <summary>
        /// The newly created or changed document.
        /// </summary>
        public SplDocument Document { get; }

        /// <summary>
        /// Gets the content of document that was changed.
        /// </summary>
        public SplDocument PreviousDocument { get; }

        /// <summary>
        /// Specifies the content changes.
        /// </summary>
        public SplDocumentChanges Changes { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplDocumentChange"/> class.
        /// </summary>
        /// <param name="document">The new or changed document. When not in scope, use <see cref="SplDocumentId.Invalid"/>.</param>
        /// <param name="changes">The document content changes.</param>
        /// <param name="previousDocument">Gets the content of document that was changed.</param>
        /// <exception cref="ArgumentNullException"><paramref name="document"/> is null.</exception>
        public SplDocumentChange(SplDocument document, SplDocumentChanges changes, SplDocument previousDocument = null)
        {
            // Only the document is required. PreviousDocument may be null, for example for creates
            // and deletes.
            this.Document = document ?? throw new ArgumentNullException(nameof(document));
            this.PreviousDocument = previousDocument;
            this.Changes = changes;
        }

        internal SplDocumentChange(SplDocument document, SplDocumentChanges changes, SplDocumentExtendedChanges extendedChanges, SplDocument previousDocument = null) : this(document, changes, previousDocument)
        {
            this.m_ExtendedChanges = extendedChanges;
        }

        /// <summary>
        /// Explicit implementation, so extended changes are reachable only through
        /// ISplDocumentChangeInternal and not through the public surface.
        /// </summary>
        SplDocumentExtendedChanges ISplDocumentChangeInternal.ExtendedChanges => this.m_ExtendedChanges;
    }
}
