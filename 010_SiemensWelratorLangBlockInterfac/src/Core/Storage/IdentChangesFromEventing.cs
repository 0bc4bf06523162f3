/*
 * Turns eventing notifications about changed and merged idents into two dictionaries keyed by
 * ident ref id: Merges maps each deleted ident to its merge target, and Changes maps an ident to
 * accumulated IdentChange flags. Both are built on first property access from the IIdentChanges,
 * ident manager and cookie held since construction, then cached, so later notifications are not
 * picked up by the same instance. Only idents with a cross-reference location whose NetId is 0 are
 * taken into account. Building Changes reads Merges, because every merge target is also flagged
 * BlobRelevant; IdentChangeUtilities supplies the flag tests, lookups and OR-merging add used
 * here.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    internal sealed class IdentChangesFromEventing : IIdentChangesDictionary
    {
        /// <summary>
        /// The cookie is not checked for null; it is only used when Merges is first read, to ask
        /// for the merged idents.
        /// </summary>
        public IdentChangesFromEventing(IIdentManagerCookie cookie, IIdentManagerExternal identManager, IIdentChanges changes)
        {
            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }

            if (changes == null)
            {
                throw new System.ArgumentNullException("changes");
            }

            m_IdentManager = identManager;
            m_IdentChanges = changes;
            m_Cookie = cookie;
        }

        /// <summary>
        /// Returns true at the first location with NetId 0, which the code treats as a reference
        /// from the block interface; a null ident or an ident without such a location gives false.
        /// </summary>
        public static bool IsIdentReferencedInBlockInterface(IIdent ident)
        {
            if (ident == null)
            {
                return false;
            }

            foreach (CrossRefLocation location in ident.Locations)
            {
                if (location.NetId == 0)
                {
                    return true;
                }
            }

            return false;
        }

        #region IIdentChangesDictionary Members

        public bool HasMerges
        {
            get
            {
                // Reading Merges here builds the merge dictionary if it does not exist yet, so
                // this check is never cheaper than the first Merges access.
                return (Merges != null) && (Merges.Count > 0);
            }
        }

        public IDictionary<int, int> Merges
        {
            get
            {
                // The null check makes the build run once; afterwards the cached dictionary is
                // returned as is.
                if (m_Merges == null)
                {
                    m_Merges = new PEDictionary<int, int>();
                    foreach (MergedIdents merge in m_IdentChanges.GetMergedIdents(m_Cookie))
                    {
                        IIdent target = m_IdentManager.Get(merge.TargetIdentRefId);
                        // Merges whose target is not referenced in the block interface are left
                        // out entirely, including a null target.
                        if (IsIdentReferencedInBlockInterface(target))
                        {
                            // Every deleted ident of one merge maps to the same target, e.g.
                            // deleted idents 5 and 6 merged into 9 give the entries 5→9 and 6→9.
                            foreach (int deletedIdentRefId in merge.DeletedIdentRefId)
                            {
                                m_Merges.Add(deletedIdentRefId, merge.TargetIdentRefId);
                            }
                        }
                    }
                }

                return m_Merges;
            }
        }

        /// <summary>
        /// Mask of the change types that matter here; it is used both to select the changed idents
        /// and to strip every other bit from each ident's change types.
        /// </summary>
        private const IdentChangeTypes RelevantChanges = IdentChangeTypes.IdentChanged | IdentChangeTypes.Scope |
                                                         IdentChangeTypes.Deleted | IdentChangeTypes.DataType |
                                                         IdentChangeTypes.Init | IdentChangeTypes.Unknown;

        public bool HasChanges
        {
            get
            {
                // Like HasMerges, this builds the Changes dictionary, and with it Merges, on first
                // use.
                return (Changes != null) && (Changes.Count > 0);
            }
        }

        public IDictionary<int, IdentChange> Changes
        {
            get
            {
                // lazy initialization;
                if (m_Changes == null)
                {
                    // get all the changed idents and just add the omsId of the ident - for blob relevant they will hopefully be on the cache
                    // if not, the blob is marked stale
                    m_Changes = new PEDictionary<int, IdentChange>();
                    foreach (IIdent ident in GetChangedValueIdents(IdentChangesFromEventing.RelevantChanges))
                    {
                        IdentChangeTypes type = m_IdentChanges.GetChangeTypes(ident.RefId) & IdentChangesFromEventing.RelevantChanges;
                        ExtendedIdentChangeTypes extType = m_IdentChanges.GetExtendedChangeTypes(ident.RefId);

                        // Idents that are neither constants nor named value type idents are kept
                        // only when their masked change types contain Scope; an extended Scope
                        // change alone does not admit them.
                        if ((ident is IConstant) || (ident is INamedValueTypeIdent) || type.Has(IdentChangeTypes.Scope))
                        {
                            var change = IdentChange.None;

                            // A deletion replaces every other flag: a deleted ident gets only
                            // Deleted, without scope or type flags.
                            if (LinkedObjectDeleted(ident, type))
                            {
                                change = IdentChange.Deleted;
                            }
                            else
                            {
                                if (type.Has(IdentChangeTypes.Scope) || extType.Has(ExtendedIdentChangeTypes.Scope))
                                {
                                    // The flag follows the ident's current scope, e.g. an ident
                                    // that is now Global gets GlobalScopeChanged.
                                    change = (ident.Scope == OperandScope.Global) ? IdentChange.GlobalScopeChanged : IdentChange.LocalScopeChanged;
                                }

                                // Other ident kinds keep only the scope flag set above.
                                switch (ident)
                                {
                                    case IConstant c:
                                        change |= GetConstantIdentChanges(c, type);
                                        break;
                                    case INamedValueTypeIdent namedValueTypeIdent:
                                        change |= GetNamedValueTypeIdentChanges(namedValueTypeIdent, type, extType);
                                        break;
                                }
                            }
                            // Plain Add is used before the merge pass; the merge pass below uses
                            // AddChange so that a target already present keeps its flags and gains
                            // BlobRelevant.
                            m_Changes.Add(ident.RefId, change);
                        }
                    }

                    // blob relevant for types which use this.
                    foreach (var mergeTarget in Merges.Values)
                    {
                        // For example, a merge target already recorded as ValueChanged ends up as
                        // ValueChanged | BlobRelevant.
                        m_Changes.AddChange(mergeTarget, IdentChange.BlobRelevant);
                    }
                }

                return m_Changes;
            }
        }

        #endregion IIdentChangesDictionary Members

        /// <summary>
        /// Each flag is set independently, so one call can return several, e.g. DataType plus Init
        /// gives TypeChanged | ValueChanged; ObjectCreated needs IdentChanged, an IdentStateChange
        /// and no HasRefIds state.
        /// </summary>
        private IdentChange GetNamedValueTypeIdentChanges(INamedValueTypeIdent ident, IdentChangeTypes changeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
        {
            var result = IdentChange.None;

            if (changeTypes.HasFlag(IdentChangeTypes.DataType))
            {
                result |= IdentChange.TypeChanged;
            }

            if (changeTypes.HasFlag(IdentChangeTypes.Init))
            {
                result |= IdentChange.ValueChanged;
            }
            // The ident state changed from Virtual to Used.
            if (changeTypes.HasFlag(IdentChangeTypes.IdentChanged) &&
                extendedIdentChangeTypes.HasFlag(ExtendedIdentChangeTypes.IdentStateChange) &&
                !ident.IdentState.HasFlag(IdentStates.HasRefIds))
            {
                result |= IdentChange.ObjectCreated;
            }

            // Changes for project tags
            if (CheckForUnitAccessibilityOrIdentStateChange(changeTypes, extendedIdentChangeTypes))
            {
                result |= IdentChange.Moved;
            }

            return result;
        }

        /// <summary>
        /// Moved takes precedence: a constant independent from its structure never gets
        /// BlobRelevant from this method.
        /// </summary>
        private IdentChange GetConstantIdentChanges(IConstant ident, IdentChangeTypes changeTypes)
        {
            var result = IdentChange.None;
            // For constants used anywhere (block, structure etc)
            // we only need to handle blob-relevant changes.
            // Its type cannot be changed.
            if (ident.IdentState.HasAny(IdentStates.IsIndependentFromStruct))
            {
                result |= IdentChange.Moved;
            }
            else if (IsBlobRelevantChange(ident, changeTypes))
            {
                result |= IdentChange.BlobRelevant;
            }
            return result;
        }

        /// <summary>
        /// Both conditions are required: the notification must carry Deleted and the ident's state
        /// must be one of the removed states.
        /// </summary>
        private static bool LinkedObjectDeleted(IIdent ident, IdentChangeTypes changeTypes)
        {
            return IdentNotificationsUtils.Has(changeTypes, IdentChangeTypes.Deleted) &&
                   ident.IdentState.HasAny(IdentStates.RemovedStates);
        }

        /// <summary>
        /// True when any bit other than Deleted is present and the ident is not in a removed state.
        /// </summary>
        private static bool LinkedObjectChanged(IIdent ident, IdentChangeTypes changeTypes)
        {
            return IdentNotificationsUtils.HasAny(changeTypes, ~IdentChangeTypes.Deleted) &&
                   !ident.IdentState.HasAny(IdentStates.RemovedStates);
        }

        /// <summary>
        /// A change consisting only of Scope is not blob relevant; e.g. Init on a constant that is
        /// not removed is, Scope alone is not.
        /// </summary>
        private static bool IsBlobRelevantChange(IIdent ident, IdentChangeTypes changeTypes)
        {
            return IdentNotificationsUtils.HasAny(changeTypes, ~IdentChangeTypes.Scope) &&
                   LinkedObjectChanged(ident, changeTypes);
        }

        /// <summary>
        /// Finds changed constants within the BI owned by this block.
        /// A constant outside of this blocks BI but referenced inside by another
        /// block's BI is always found by the containing block
        ///
        /// Iterates IIdentChanges and tests where they are used
        /// </summary>
        /// <returns>iterator over IIdents</returns>
        ///
        /// ISSUE: constants that just changed their type will not be found!
        /// it is unknown at which Type this constant was used in the used block
        /// -> so find all constants changed at the used block and use that, if found
        private IEnumerable<IIdent> GetChangedValueIdents(IdentChangeTypes changeTypes)
        {
            // The ref ids are resolved one at a time while the caller enumerates, because this is
            // an iterator; nothing runs until Changes is built.
            IEnumerable<int> idents = m_IdentChanges.GetChangedIdents(changeTypes);

            foreach (int identRefId in idents)
            {
                IIdent ident = m_IdentManager.Get(identRefId);
                if (IdentChangesFromEventing.IsIdentReferencedInBlockInterface(ident))
                {
                    yield return ident;
                }
            }
        }

        /// <summary>
        /// Requires the Unknown bit together with at least one of IdentState or ScopeChange in the
        /// extended types.
        /// </summary>
        private bool CheckForUnitAccessibilityOrIdentStateChange(IdentChangeTypes changeTypes, ExtendedIdentChangeTypes extendedIdentChangeTypes)
        {
            return IdentNotificationsUtils.Has(changeTypes, IdentChangeTypes.Unknown) &&
                   IdentNotificationsUtils.HasAny(extendedIdentChangeTypes, ExtendedIdentChangeTypes.IdentState | ExtendedIdentChangeTypes.ScopeChange);
        }


        private readonly IIdentChanges m_IdentChanges;
        private readonly IIdentManagerExternal m_IdentManager;
        private readonly IIdentManagerCookie m_Cookie;
        /// <summary>
        /// Stays null until Merges is first read.
        /// </summary>
        private IDictionary<int, int> m_Merges;
        /// <summary>
        /// Stays null until Changes is first read.
        /// </summary>
        private IDictionary<int, IdentChange> m_Changes;
    }

    internal static class IdentChangeUtilities
    {
        /// <summary>
        /// True only if all bits in flags are set; for flags of None it is always true.
        /// </summary>
        public static bool Has(this IdentChange change, IdentChange flags)
        {
            return (change & flags) == flags;
        }

        /// <summary>
        /// True if at least one bit is shared, e.g. Deleted | Moved against Deleted | TypeChanged
        /// is true here but false for Has.
        /// </summary>
        public static bool HasAny(this IdentChange change, IdentChange flags)
        {
            return (change & flags) != 0;
        }

        public static bool HasMerge(this IIdentChangesDictionary identChanges, int oldRefId, out int newRefId)
        {
            // -1 is returned when no merge exists for oldRefId.
            newRefId = -1;

            // HasMerges is checked first, which on the classes here also triggers building the
            // merge dictionary.
            if (identChanges.HasMerges)
            {
                if (identChanges.Merges.ContainsKey(oldRefId))
                {
                    newRefId = identChanges.Merges[oldRefId];
                    return true;
                }
            }
            return false;
        }

        public static bool HasChange(this IIdentChangesDictionary identChanges, int refId, out IdentChange change)
        {
            // None is returned when the ref id has no recorded change.
            change = IdentChange.None;
            if (identChanges.HasChanges)
            {
                if (identChanges.Changes.ContainsKey(refId))
                {
                    change = identChanges.Changes[refId];
                    return true;
                }
            }
            return false;
        }

        public static void AddChange<T>(this IDictionary<T, IdentChange> changes, T key, IdentChange change)
        {
            if (changes.ContainsKey(key))
            {
                // Existing flags are kept and ORed with the new ones instead of being overwritten.
                changes[key] =  changes[key] | change;
            }
            else
            {
                changes.Add(key, change);
            }
        }
    }
}
