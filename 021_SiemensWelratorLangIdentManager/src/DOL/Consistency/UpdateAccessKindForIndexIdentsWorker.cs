/*
 * Recomputes the cross-reference locations that identifiers reached through index access should
 * carry, and stores only the sets that differ. Do runs a fixed pipeline over instance fields. It
 * keeps the trees that have index children and records each referenced ident's existing locations.
 * It then walks each tree to derive expected locations, collapses them per ident, merges them with
 * the existing ones and sends the differing sets to the ident manager. Each step reads fields the
 * previous one set, so the order in Do must be kept. GetOverviewString reports on the fields left
 * by the last run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    
    // ###################################################
    // ATTENTION:
    //
    // If the logic within this class changes, the problem of
    // consistency problems shall be checked also
    // during the namespace change of a PLC-Program
    // (if the changing of expected access kind could change
    // the namespace of the Ident or not)
    // ###################################################

    class UpdateAccessKindForIndexIdentsWorker
    {
        /// <summary>
        /// The source of the trees and the receiver of the updated locations.
        /// </summary>
        private readonly IIdentManagerForAccessKindUpdate m_IdentManager;
        private IList<IdentTreeForAccessKindUpdate> m_IndexAccessTrees;
        /// <summary>
        /// Keyed by node object, so the same ident at several nodes gets one entry per node.
        /// </summary>
        private IDictionary<IdentTreeForAccessKindUpdate, IList<ExpectedXRefLocation>> m_ExpectedXRefsPerNode;
        /// <summary>
        /// Keyed by RefId, and the first node met for a RefId supplies the locations.
        /// </summary>
        private IDictionary<int, IReadOnlyCollection<CrossRefLocation>> m_ExistingXRefs;
        private IDictionary<int, IList<CrossRefLocation>> m_ExpectedXRefsPerIdent;
        /// <summary>
        /// Holds only idents whose merged location set differs from the existing one.
        /// </summary>
        private IList<IdentXRefUpdateInfo> m_XRefsToStore;

        public UpdateAccessKindForIndexIdentsWorker(IIdentManagerForAccessKindUpdate identManager)
        {
            if (identManager == null)
                throw new ArgumentNullException(nameof(identManager));
            m_IdentManager = identManager;
        }

        public void Do()
        {
            InitMembers();

            GetTreesWithIndexAccess();
            GetExistingXRefLocationsFromIdents();
            GetExpectedXRefLocationsForTrees();

            GetExpectedXRefLocations();

            MergeExistingAndExpectedXRef();

            UpdateXRefLocationsInIdents();
        }

        /// <summary>
        /// Before the first Do all fields are still null, and they are passed on as they are.
        /// </summary>
        public string GetOverviewString()
        {
            var generator = new OverviewTextGenerator();
            return generator.Generate(m_IndexAccessTrees, m_ExpectedXRefsPerNode, m_ExistingXRefs, m_XRefsToStore);
        }

        private void InitMembers()
        {
            m_IndexAccessTrees = null;
            m_ExpectedXRefsPerNode = null;
            m_ExistingXRefs = null;
            m_ExpectedXRefsPerIdent = null;
            m_XRefsToStore = null;
        }

        private void UpdateXRefLocationsInIdents()
        {
            // The update call is skipped when no ident changed.
            if (m_XRefsToStore?.Any() == true)
                m_IdentManager.UpdateXRef(m_XRefsToStore);
        }

        /// <summary>
        /// For each ident, the new set is its expected locations plus every existing location whose
        /// UId and NetId pair no expected location has. Existing locations are therefore only kept
        /// or replaced, never dropped. Example: existing X at net 1, uid 5 and expected Y at the
        /// same pair gives [Y]. It is stored only if Y is not equal to X.
        /// </summary>
        private void MergeExistingAndExpectedXRef()
        {
            m_XRefsToStore = new List<IdentXRefUpdateInfo>();

            foreach (var initialIdentUniqueID in m_ExistingXRefs.Keys)
            {
                IList<CrossRefLocation> existingXRefLocs =
                    m_ExistingXRefs[initialIdentUniqueID].ToList();
                
                // Every RefId in m_ExistingXRefs also has an expected list, possibly empty,
                // because both dictionaries are built from the nodes of the same trees.
                var newXRefLocs = new List<CrossRefLocation>(m_ExpectedXRefsPerIdent[initialIdentUniqueID]);
                foreach(var existingXRefLoc in existingXRefLocs)
                {
                    if (!newXRefLocs.Any(loc => loc.UId == existingXRefLoc.UId && loc.NetId == existingXRefLoc.NetId))
                        newXRefLocs.Add(existingXRefLoc);
                }

                bool xRefsAreIdentical = true;

                // This compares the sets as multisets using CrossRefLocation equality; order does
                // not matter.
                if (existingXRefLocs.Count != newXRefLocs.Count)
                {
                    xRefsAreIdentical = false;
                }
                else
                {
                    // When both sets are empty they count as identical and nothing is stored.
                    if (existingXRefLocs.Count > 0)
                    {
                        // A copy is used so each match removes one entry, which lets repeated
                        // locations be counted correctly.
                        var existingXRefLocsCopy = new List<CrossRefLocation>(existingXRefLocs);

                        for (int i = 0; i < newXRefLocs.Count; i++)
                        {
                            var foundMatchingLocation = existingXRefLocsCopy.Contains(newXRefLocs[i]);

                            if (foundMatchingLocation)
                                existingXRefLocsCopy.Remove(newXRefLocs[i]);
                            else
                            {
                                xRefsAreIdentical = false;
                                break;
                            }
                        }

                        // Leftover entries mean the existing set held locations that the new set
                        // lacks.
                        if (xRefsAreIdentical && existingXRefLocsCopy.Count > 0)
                            xRefsAreIdentical = false;
                    }
                }

                if (!xRefsAreIdentical)
                    m_XRefsToStore.Add(new IdentXRefUpdateInfo(initialIdentUniqueID, newXRefLocs));
            }
        }

        /// <summary>
        /// This groups the per-node expectations by ident, lets index entries win over operand
        /// entries at the same position, and finally drops the kind.
        /// </summary>
        private void GetExpectedXRefLocations()
        {
            IDictionary<int, IList<ExpectedXRefLocation>> expectedXRefsPerIdent = new Dictionary<int, IList<ExpectedXRefLocation>>();

            GetExpectedXRefsPerIdentFilterDupplicates(expectedXRefsPerIdent);

            OverrideOperandXRefWithIndexXRefForSameNetIdUIDPairs(expectedXRefsPerIdent);

            m_ExpectedXRefsPerIdent = ExtractListOfXRefLocations(expectedXRefsPerIdent);
        }

        // If there is an index access identxref and a operand access identxref on the same netid and uid. Then remove the operand access.
        private static void OverrideOperandXRefWithIndexXRefForSameNetIdUIDPairs(IDictionary<int, IList<ExpectedXRefLocation>> expectedXRefsPerIdent)
        {
            // The lists are changed in place. Example: an ident with Operand and Index entries at
            // net 2, uid 7 loses the Operand entry, while an Operand entry at net 3, uid 1 stays.
            // Type entries are never removed.
            foreach (var record in expectedXRefsPerIdent)
            {
                var indexXRefLocs = record.Value.Where(a => a.Kind == XRefKind.Index).ToList();

                bool hasOperandAccess = record.Value.Any(a => a.Kind == XRefKind.Operand);
                bool hasIndexAccess = indexXRefLocs.Count > 0;
                
                if (hasOperandAccess && hasIndexAccess)
                {
                    foreach (var indexXRef in indexXRefLocs)
                    {
                        var removedEntries = record.Value.Where(xRef => (xRef.Kind == XRefKind.Operand) && (xRef.XRef.NetId == indexXRef.XRef.NetId && xRef.XRef.UId == indexXRef.XRef.UId)).ToList();

                        foreach (var removedEntry in removedEntries)
                        {
                            record.Value.Remove(removedEntry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An ident appearing at several nodes or in several trees gets one shared list. A location
        /// is skipped only if an equal ExpectedXRefLocation is already present.
        /// </summary>
        private void GetExpectedXRefsPerIdentFilterDupplicates(IDictionary<int, IList<ExpectedXRefLocation>> expectedXRefsPerIdent)
        {
            foreach (var indexIdentTree in m_IndexAccessTrees)
            {
                var allNodes = GetAllNodes(indexIdentTree);

                IEnumerable<IGrouping<int, IdentTreeForAccessKindUpdate>> nodesByReferencedIdent =
                    allNodes.GroupBy(node => node.RefId);

                foreach (var nodeForIdent in nodesByReferencedIdent)
                {
                    IList<ExpectedXRefLocation> expectedXRefForSingleIdent;
                    if (!expectedXRefsPerIdent.TryGetValue(nodeForIdent.Key, out expectedXRefForSingleIdent))
                    {
                        expectedXRefForSingleIdent = new List<ExpectedXRefLocation>();
                        expectedXRefsPerIdent.Add(nodeForIdent.Key, expectedXRefForSingleIdent);
                    }

                    foreach (IdentTreeForAccessKindUpdate node in nodeForIdent)
                    {
                        // Every node has an entry here, because GetExpectedXRefLocationsForTrees
                        // walked the same trees.
                        IList<ExpectedXRefLocation> locations = m_ExpectedXRefsPerNode[node];
                        foreach (ExpectedXRefLocation location in locations)
                        {
                            if (!expectedXRefForSingleIdent.Contains(location))
                                expectedXRefForSingleIdent.Add(location);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The kind is discarded, so entries of different kinds that carry the same location
        /// collapse into one. A null input gives an empty dictionary.
        /// </summary>
        private IDictionary<int, IList<CrossRefLocation>> ExtractListOfXRefLocations(IDictionary<int, IList<ExpectedXRefLocation>> expectedXRefsPerIdent)
        {
            var xRefLocationsPerIdent = new Dictionary<int, IList<CrossRefLocation>>();

            if (expectedXRefsPerIdent != null)
            {
                foreach (KeyValuePair<int, IList<ExpectedXRefLocation>> pair in expectedXRefsPerIdent)
                {
                    IList<CrossRefLocation> xRefLocationsForIdent = new List<CrossRefLocation>();
                    foreach (CrossRefLocation loc in pair.Value.Select(a => a.XRef))
                    {
                        if (!xRefLocationsForIdent.Contains(loc))
                            xRefLocationsForIdent.Add(loc);
                    }

                    xRefLocationsPerIdent.Add(pair.Key, xRefLocationsForIdent);
                }
            }

            return xRefLocationsPerIdent;
        }

        /// <summary>
        /// Later nodes for an already seen RefId are ignored, even if their existing locations
        /// differ.
        /// </summary>
        private void GetExistingXRefLocationsFromIdents()
        {
            m_ExistingXRefs = new Dictionary<int, IReadOnlyCollection<CrossRefLocation>>();

            foreach (var tree in m_IndexAccessTrees)
            {
                foreach (var node in GetAllNodes(tree))
                {
                    if (!m_ExistingXRefs.ContainsKey(node.RefId))
                        m_ExistingXRefs.Add(node.RefId, node.ExistingXRefLocations);
                }
            }
        }

        /// <summary>
        /// Each root counts as operand access, and its own existing locations are the base for
        /// every expectation in its tree.
        /// </summary>
        private void GetExpectedXRefLocationsForTrees()
        {
            m_ExpectedXRefsPerNode = new Dictionary<IdentTreeForAccessKindUpdate, IList<ExpectedXRefLocation>>();

            foreach (var tree in m_IndexAccessTrees)
            {
                SetXRefExpectation(XRefKind.Operand, tree.IsStructuredTagAccess, tree, tree.ExistingXRefLocations.ToList());
            }
        }

        private void GetTreesWithIndexAccess()
        {
            var trees = m_IdentManager.GetAllTrees();

            // Trees without index children are skipped entirely, including idents reached only
            // through their type operands.
            m_IndexAccessTrees =
                trees.Where(tree => (tree.IndexIdentTrees?.Count ?? 0) > 0).ToList();
        }

        /// <summary>
        /// This is a lazy depth-first preorder walk: the node, then its index subtrees, then its
        /// type-operand subtrees.
        /// </summary>
        private IEnumerable<IdentTreeForAccessKindUpdate> GetAllNodes(IdentTreeForAccessKindUpdate node)
        {
            yield return node;

            if (node.IndexIdentTrees?.Count > 0)
            {
                foreach (var child in node.IndexIdentTrees)
                    foreach (var node2 in GetAllNodes(child))
                        yield return node2;
            }

            if (node.TypeOperandTrees?.Count > 0)
            {
                foreach (var child in node.TypeOperandTrees)
                    foreach (var node2 in GetAllNodes(child))
                        yield return node2;
            }
        }

        /// <summary>
        /// Children receive the locations handed down from the parent rather than their own
        /// existing ones. Everything below a root is therefore derived from the root's locations.
        /// </summary>
        private void SetXRefExpectation(XRefKind xRefKind, bool parentIsStructuredTagAccess, IdentTreeForAccessKindUpdate tree, IList<CrossRefLocation> existingXRefLocations)
        {
            {
                IList<CrossRefLocation> xRefsForParameter = existingXRefLocations;
                // Only a type-operand child of a structured tag access gets hidden copies, and the
                // hiding applies to that node's own entry. Its children still receive the unhidden
                // list.
                if (xRefKind == XRefKind.Type && parentIsStructuredTagAccess)
                    xRefsForParameter = xRefsForParameter.Select(a => a.Hide()).ToList();
                m_ExpectedXRefsPerNode.Add(tree, GetExpectedXRefList(xRefKind, xRefsForParameter));
            }

            if (tree.IndexIdentTrees?.Count > 0)
            {
                // Index children get copies with AccessKind forced to ACCESS while keeping
                // position, name and the hidden flag. Because the copies are passed further down,
                // every node under an index child also expects ACCESS.
                IList<CrossRefLocation> indexPartOfExistingXRefs = existingXRefLocations.Select(xRef => new CrossRefLocation()
                {
                    AccessKind = CrossRefAccessKind.ACCESS,
                    LineNo = xRef.LineNo,
                    Name = xRef.Name,
                    NetId = xRef.NetId,
                    OperationId = xRef.OperationId,
                    UId = xRef.UId,
                    Hidden = xRef.Hidden
                }).ToList();

                foreach (var child in tree.IndexIdentTrees)
                {
                    SetXRefExpectation(XRefKind.Index, tree.IsStructuredTagAccess, child, indexPartOfExistingXRefs);       
                }
            }

            if (tree.TypeOperandTrees?.Count > 0)
            {
                foreach (var child in tree.TypeOperandTrees)
                {
                    // Type-operand children inherit the parent's list unchanged.
                    SetXRefExpectation(XRefKind.Type, tree.IsStructuredTagAccess, child, existingXRefLocations);
                }
            }
        }

        /// <summary>
        /// A null sequence gives an empty list, and each location is wrapped with the given kind.
        /// </summary>
        private IList<ExpectedXRefLocation> GetExpectedXRefList(XRefKind xRefKind, IEnumerable<CrossRefLocation> xRefs)
        {
            IList<ExpectedXRefLocation> list = new List<ExpectedXRefLocation>();

            if (xRefs != null)
            {
                foreach (var xRef in xRefs)
                {
                    list.Add(new ExpectedXRefLocation(xRefKind, xRef));
                }
            }

            return list;
        }

    }
}
