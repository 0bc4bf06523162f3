using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Flush
{
    /// <summary>
    /// Collects idents which are prepared to be stored.
    /// </summary>
    internal class IdentStorageChangesToFlush
    {
        /// <summary>
        /// Gets ISet of created ident (will be affected by next flush).
        /// </summary>
        internal ISet<IIdent> CreatedIdents { get; private set; }

        /// <summary>
        /// Gets ISet of deleted ident (will be affected by next flush).
        /// </summary>
        internal ISet<IIdent> DeletedIdents { get; private set; }

        /// <summary>
        /// Gets ISet of changed ident (will be affected by next flush).
        /// </summary>
        internal ISet<IIdent> ChangedIdents { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the namespace of the context object changed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the namespace of the context object has changed; otherwise, <c>false</c>.
        /// </value>
        internal bool ContextObjectNamespaceChanged { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageChangesToFlush"/> class.
        /// </summary>
        internal IdentStorageChangesToFlush()
        {
            // Hash sets mean adding the same ident twice records it only once.
            CreatedIdents = new HashSet<IIdent>();
            DeletedIdents = new HashSet<IIdent>();
            ChangedIdents = new HashSet<IIdent>();
            ContextObjectNamespaceChanged = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageChangesToFlush"/> class.
        /// </summary>
        /// <param name="changes">Changes to flush.</param>
        internal IdentStorageChangesToFlush(IdentStorageChangesToFlush changes)
        {
            // Copies the sets, so later changes to the source do not alter a queued snapshot.
            CreatedIdents = new HashSet<IIdent>(changes.CreatedIdents);
            DeletedIdents = new HashSet<IIdent>(changes.DeletedIdents);
            ChangedIdents = new HashSet<IIdent>(changes.ChangedIdents);
            ContextObjectNamespaceChanged = changes.ContextObjectNamespaceChanged;
        }

        /// <summary>
        /// Determines whether this instance contains changes.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance contains changes; otherwise, <c>false</c>.
        /// </returns>
        internal bool ContainsChangesToFlush()
        {
            // The namespace flag is not counted here, so a change that only touches the namespace
            // reports no changes.
            return (DeletedIdents.Count != 0 || ChangedIdents.Count != 0 || CreatedIdents.Count != 0);
        }

        /// <summary>
        /// Clears the underlying data containing idents flush information.
        /// </summary>
        internal void Clear()
        {
            // Sets and flag are reset only when some ident set is non-empty.
            if (ContainsChangesToFlush())
            {
                DeletedIdents.Clear();
                CreatedIdents.Clear();
                ChangedIdents.Clear();
                ContextObjectNamespaceChanged = false;
            }
        }
    }
}
