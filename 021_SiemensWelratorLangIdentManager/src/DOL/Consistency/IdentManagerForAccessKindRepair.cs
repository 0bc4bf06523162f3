/*
 * Collects and applies corrections to the cross-reference locations stored on idents. UpdateXRef
 * stores the expected locations for each ident, and FoundInconsistencies reports whether that list
 * has entries. GetDetailedUpdateInfo turns the list, together with the idents' current locations,
 * into text. Repair rewrites each listed ident's locations to match. GetAllTrees separately walks
 * the manager from every storage ident to build the trees from which expected locations can be
 * computed. The stored list is null until UpdateXRef runs, so UpdateXRef must be called before
 * Repair or GetDetailedUpdateInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using DOLIdent = Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    using IdentManager = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager;

    internal class IdentManagerForAccessKindRepair : IIdentManagerForAccessKindUpdate
    {
        private readonly IdentManager m_IdentManager;
        private IList<IdentXRefUpdateInfo> m_IdentXRefUpdateInfos;

        internal IdentManagerForAccessKindRepair(IdentManager identManager)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            m_IdentManager = identManager;
        }

        protected IdentManager IdentManager
        {
            get
            {
                return m_IdentManager;
            }
        }

        public void Repair()
        {
            // The write registration and the transaction cover the whole loop, so every listed
            // ident is rewritten inside one transaction; the using blocks dispose them in reverse
            // order.
            using (m_IdentManager.Register(IdentManagerRegisterMode.ReadWrite))
            using (m_IdentManager.OpenTransaction())
            {
                foreach (IdentXRefUpdateInfo identXRefUpdateInfo in m_IdentXRefUpdateInfos)
                {
                    // Each listed RefId is expected to resolve to an ident of the concrete class;
                    // an ident of another type makes this cast throw.
                    var ident = (DOLIdent)m_IdentManager.Get(identXRefUpdateInfo.RefId);

                    // Ensure the ident is part of the XRefCache.
                    // Add a dummy XRef info that will not stand in conflict with actual XRefs,
                    // so that the XRef cache marks the ident as a dependent of all of its XRefs.
                    var dummyCrossReference = new CrossRefLocation(
                        CrossRefAccessKind.Normal, // Will not stand in conflict with actual XRefs.
                        0,
                        "", // Will be replaced (and thereby indicated as changed for the XRef cache) by the addition of actual XRefs.
                        0,
                        0,
                        5,
                        true);
                    ident.AddLocation(dummyCrossReference);

                    // Remove all incorrect access kinds in a safe manner (by copying them into a temp list).
                    foreach (CrossRefLocation location in ident.Locations.ToList())
                    {
                        // The dummy is skipped through Equals, so the ident keeps at least one
                        // location while the old ones are deleted.
                        if (!location.Equals(dummyCrossReference))
                        {
                            ident.DeleteLocation(location);
                        }
                    }

                    // Add the expected XRefs.
                    foreach (CrossRefLocation location in identXRefUpdateInfo.ExpectedXRefLocations)
                    {
                        // The expected locations are added while the dummy is still present; if
                        // the list is empty, the ident has no locations once the dummy is removed.
                        ident.AddLocation(location);
                    }

                    // Remove the dummy again.
                    ident.DeleteLocation(dummyCrossReference);
                }
            }
        }

        public void UpdateXRef(IEnumerable<IdentXRefUpdateInfo> identXRefUpdateInfos)
        {
            if (identXRefUpdateInfos == null)
            {
                throw new ArgumentNullException("identXRefUpdateInfos");
            }

            // Copied with ToList, so later changes to the caller's sequence do not reach Repair or
            // the report.
            m_IdentXRefUpdateInfos = identXRefUpdateInfos.ToList();
        }

        public bool FoundInconsistencies()
        {
            // Before UpdateXRef the list is null, and null > 0 evaluates to false, so this returns
            // false; an empty list also gives false.
            return (m_IdentXRefUpdateInfos?.Count > 0);
        }

        public IList<IdentTreeForAccessKindUpdate> GetAllTrees()
        {
            var trees = new List<IdentTreeForAccessKindUpdate>();
            using (m_IdentManager.Register(IdentManagerRegisterMode.ReadOnlyUnlocked))
            {
                foreach (ISimaticStorage welratorStorage in m_IdentManager.GetIdentsByType(typeof(ISimaticStorage))
                                                                         .Cast<ISimaticStorage>())
                {
                    trees.Add(SingleIdent(welratorStorage));
                }
            }
            return trees;
        }

        public string GetDetailedUpdateInfo()
        {
            // Called before Repair, GetExistingXRef reads the locations that Repair will replace,
            // so the text compares them with the expected ones.
            return (new OverviewTextGenerator()).GetDetailsForCUC(m_IdentXRefUpdateInfos, GetExistingXRef());
        }

        /// <summary>
        /// Builds a tree node for an ident recursively. A storage ident gets one index child for
        /// each resolvable RefId index across its base access objects. A block access gets its
        /// block ident as its only type child, and a structured tag access gets its type ident as
        /// its only type child. RefIds that resolve to null are dropped, and a null child list
        /// means no children of that kind.
        /// </summary>
        private IdentTreeForAccessKindUpdate SingleIdent(IIdent ident)
        {
            IList<IdentTreeForAccessKindUpdate> indexIdentTrees = null;
            IList<IdentTreeForAccessKindUpdate> typeOperandTrees = null;
            if (ident is ISimaticStorage)
            {
                var welratorStorage = (ISimaticStorage)ident;
                // If BaseAccessObjects is null, indexIdentTrees stays null rather than empty.
                IEnumerable<int> refIdIndices = welratorStorage.BaseAccessObjects?.SelectMany(bao => bao.RefIdIndices);
                indexIdentTrees = refIdIndices?.Select(i => m_IdentManager.Get(i))
                                               .Where(a => a != null)
                                               .Select(SingleIdent)
                                               .ToList();
            }
            if (ident is IBlockAccess)
            {
                var blockAccess = (IBlockAccess)ident;
                IIdent refIdent = m_IdentManager.Get(blockAccess.BlockIdentRefID);
                if (refIdent != null)
                {
                    IdentTreeForAccessKindUpdate singleIdent = SingleIdent(refIdent);
                    typeOperandTrees = new List<IdentTreeForAccessKindUpdate>() { singleIdent };
                }
            }
            // For an ident that is both a block access and a structured tag access, this branch's
            // type tree replaces the one set above.
            if (ident is IStructuredTagAccess)
            {
                var structuredTagAccess = (IStructuredTagAccess)ident;
                IIdent refIdent = m_IdentManager.Get(structuredTagAccess.TypeIdentRefID);
                if (refIdent != null)
                {
                    IdentTreeForAccessKindUpdate singleIdent = SingleIdent(refIdent);
                    typeOperandTrees = new List<IdentTreeForAccessKindUpdate>() { singleIdent };
                }
            }

            bool isStructuredTagAccess = ident is IStructuredTagAccess;
            return new IdentTreeForAccessKindUpdate(ident.RefId,
                                                    isStructuredTagAccess,
                                                    indexIdentTrees,
                                                    typeOperandTrees,
                                                    ident.Locations.ToList());
        }

        /// <summary>
        /// Maps each listed RefId that still resolves to a copy of its current locations.
        /// Unresolved idents are left out, and a RefId listed twice makes Dictionary.Add throw.
        /// </summary>
        private IDictionary<int, IList<CrossRefLocation>> GetExistingXRef()
        {
            IDictionary<int, IList<CrossRefLocation>> dic = new Dictionary<int, IList<CrossRefLocation>>();
            IdentManager identManager = IdentManager;
            using (identManager.Register(IdentManagerRegisterMode.ReadOnly)) // ReadOnly for performance.
            {
                foreach (IdentXRefUpdateInfo identXRefUpdateInfo in m_IdentXRefUpdateInfos)
                {
                    IIdent ident = identManager.Get(identXRefUpdateInfo.RefId);
                    if (ident != null)
                    {
                        dic.Add(ident.RefId, ident.Locations.ToList());
                    }
                }
            }

            return dic;
        }
    }
}
