using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService
{
    /// <summary>
    /// An entity of documents stored in the document service.
    /// </summary>
    [DebuggerDisplay("{" + nameof(DebuggerDisplay) + ",nq}")]
    public sealed class SplDocument
    {
        /// <summary>
        /// A unique id of the document.
        /// </summary>
        public SplDocumentId Id { get; }

        /// <summary>
        /// A unique name of the document.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The path of the document.
        /// </summary>
        public IReadOnlyList<string> Path { get; }

        /// <summary>
        /// Additional, document specific attributes of <see cref="Name"/>.
        /// </summary>
        internal ulong Attributes { get; }

        /// <summary>
        /// Used for stored documents, so an Invalid id is rejected here. The public constructor
        /// allows Invalid so that proposed documents can be built before they get a real id.
        /// </summary>
        internal SplDocument(SplDocumentId id, DocumentInfo documentInfo)
        {
            if (id == SplDocumentId.Invalid)
            {
                throw new ArgumentException("Id is invalid", nameof(id));
            }

            if (documentInfo is null)
            {
                throw new ArgumentNullException(nameof(documentInfo));
            }

            this.Id = id;
            this.Name = documentInfo.Name;
            this.Path = documentInfo.Path;
            this.Attributes = documentInfo.Attributes;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SplDocument"/> class.
        /// </summary>
        /// <param name="id">Unique Id</param>
        /// <param name="name">Document name</param>
        /// <param name="path">Path of the document</param>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> or <paramref name="path"/> is null.</exception>
        public SplDocument(SplDocumentId id, string name, IReadOnlyList<string> path)
        {
            // The id is not checked here. The filtering service relies on this to build proposed
            // documents with SplDocumentId.Invalid, which are then only mapped and matched.
            this.Id = id;
            this.Name = name ?? throw new ArgumentNullException(nameof(name));
            this.Path = path ?? throw new ArgumentNullException(nameof(path));
        }

        #region ==================== Debugging Members ====================

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [ExcludeFromCodeCoverage]
        private string DebuggerDisplay => "{SplDocument Name: " + this.Name + " Path: (" + string.Join(", ", this.Path) + ")}";

        /// <summary>Whether the document has the name, compared as given.</summary>
        public bool HasName(string name, StringComparison comparison)
        {
            return string.Equals(Name, name, comparison);
        }

        /// <summary>Whether the document has the name and the path (folder by folder), compared as given.</summary>
        public bool HasNameAndPath(string name, IReadOnlyList<string> path, StringComparison comparison)
        {
            if (!HasName(name, comparison) || path == null || Path == null || path.Count != Path.Count)
            {
                return false;
            }
            for (int i = 0; i < path.Count; i++)
            {
                if (!string.Equals(Path[i], path[i], comparison))
                {
                    return false;
                }
            }
            return true;
        }

        /// <inheritdoc/>
        [ExcludeFromCodeCoverage]
        public override string ToString()
        {
            return this.DebuggerDisplay;
        }

        #endregion
    }
}
