/*
 * Immutable node describing one ident for the access-kind update: its RefId, whether it is a
 * structured tag access, its index and type child trees, and the locations it had when it was
 * built.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    public sealed class IdentTreeForAccessKindUpdate
    {
        public int RefId { get; }
        public bool IsStructuredTagAccess { get; }
        public IReadOnlyCollection<IdentTreeForAccessKindUpdate> IndexIdentTrees { get; }
        public IReadOnlyCollection<IdentTreeForAccessKindUpdate> TypeOperandTrees { get; }
        public IReadOnlyCollection<CrossRefLocation> ExistingXRefLocations { get; }

        public IdentTreeForAccessKindUpdate(int refId,
                                            bool isStructuredTagAccess,
                                            IList<IdentTreeForAccessKindUpdate> indexIdentTrees,
                                            IList<IdentTreeForAccessKindUpdate> typeOperandTrees,
                                            IList<CrossRefLocation> existingXRefLocations)
        {
            if (existingXRefLocations == null)
            {
                throw new System.ArgumentNullException("existingXRefLocations");
            }

            RefId = refId;
            IsStructuredTagAccess = isStructuredTagAccess;
            // Child lists are copied into read-only collections. A null list stays null, so
            // consumers must tell "no children of this kind" apart from an empty list, as the
            // null-conditional checks in the tree printer do.
            IndexIdentTrees = (indexIdentTrees == null) ? null : new ReadOnlyCollection<IdentTreeForAccessKindUpdate>(indexIdentTrees.ToList());
            TypeOperandTrees = (typeOperandTrees == null) ? null : new ReadOnlyCollection<IdentTreeForAccessKindUpdate>(typeOperandTrees.ToList());
            // The locations are required; because they are copied, later changes to the caller's
            // list do not reach this node.
            ExistingXRefLocations = new ReadOnlyCollection<CrossRefLocation>(existingXRefLocations.ToList());
        }
    }
}
