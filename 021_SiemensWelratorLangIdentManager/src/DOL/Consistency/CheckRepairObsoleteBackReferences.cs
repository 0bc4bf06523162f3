/*
 * Detects back references that no longer match a forward dependency and can remove them. For every
 * local ident, each RefId in its list of dependent idents is checked. An entry is obsolete when it
 * resolves to nothing usable, or when the resolved ident's own dependency list does not contain
 * the checked ident. Check and Repair share one pass that first gathers all obsolete entries per
 * ident. Check then logs them and returns false, while Repair removes each one inside a
 * transaction and logs every removal; both return true when nothing is obsolete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairObsoleteBackReferences
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_Logger;

        private IIdentManagerConsistencyLogger ConsistencyLogger => m_Logger;

        internal CheckRepairObsoleteBackReferences(IIdentManager identManager, IIdentManagerConsistencyLogger logger)
        {
            if (identManager == null)
                throw new ArgumentNullException(nameof(identManager));

            if (logger == null)
                throw new ArgumentNullException(nameof(logger));

            m_IdentManager = identManager;
            m_Logger = logger;
        }

        internal bool Check()
        {
            return CheckOrRepair(DOL.Consistency.CheckOrRepair.Check);
        }

        /// <summary>
        /// The using block disposes the transaction after the whole pass, also when an exception is
        /// thrown, so all removals happen while it is open.
        /// </summary>
        internal bool Repair()
        {
            using (((IIdentManagerExternal) m_IdentManager).OpenTransaction())
            {
                return CheckOrRepair(DOL.Consistency.CheckOrRepair.Repair);
            }
        }

        /// <summary>
        /// The result means consistent afterwards: true when nothing was found or after a repair,
        /// and false only for Check with findings.
        /// </summary>
        private bool CheckOrRepair(CheckOrRepair checkOrRepair)
        {
            var identsWithObsoleteBackReferences = GetIdentsWithObsoleteBackReferences();
            if (!identsWithObsoleteBackReferences.Any())
                return true;

            switch (checkOrRepair)
            {
                case DOL.Consistency.CheckOrRepair.Check:
                    LogInconsistency(identsWithObsoleteBackReferences);
                    return false;
                case DOL.Consistency.CheckOrRepair.Repair:
                    // The obsolete RefIds were already collected into separate lists, so the
                    // removal loop never enumerates the ident's own back-reference collection.
                    RemoveObsoleteBackReferences(identsWithObsoleteBackReferences);
                    return true;
                default:
                    return true;
            }
        }

        private void LogInconsistency(IEnumerable<KeyValuePair<IdentBl.Ident, IList<int>>> identsWithObsoleteBackReferences)
        {
            foreach (var identWithObsoleteBackReferences in identsWithObsoleteBackReferences)
            {
                LogInconsistencyForIdent(identWithObsoleteBackReferences.Key, identWithObsoleteBackReferences.Value);
            }
        }

        private void LogInconsistencyForIdent(IdentBl.Ident ident, IEnumerable<int> obsoleteBackReferences)
        {
            foreach (var obsoleteBackReference in obsoleteBackReferences)
            {
                ConsistencyLogger.LogCheckError_ObsoleteInternalBackReference(ident.Display, ident.RefId, obsoleteBackReference);
            }
        }

        private void RemoveObsoleteBackReferences(IEnumerable<KeyValuePair<IdentBl.Ident, IList<int>>> identsWithObsoleteBackReferences)
        {
            foreach (var identWithObsoleteBackReferences in identsWithObsoleteBackReferences)
            {
                RemoveObsoleteBackReferencesFromIdent(identWithObsoleteBackReferences.Key, identWithObsoleteBackReferences.Value);
            }
        }

        private void RemoveObsoleteBackReferencesFromIdent(IdentBl.Ident ident, IEnumerable<int> obsoleteBackReferences)
        {
            foreach (var obsoleteBackReference in obsoleteBackReferences)
            {
                ident.RemoveInternalReference(obsoleteBackReference);
                ConsistencyLogger.LogRepairSuccess_ObsoleteInternalBackReference(ident.Display, ident.RefId, obsoleteBackReference);
            }
        }

        private IEnumerable GetAllIdentsOfIdentManager()
        {
            return ((IIdentManagerExternal) m_IdentManager).GetIdentsByType(typeof(DOLExternal.Ident.IIdent), true, IdentSearchMode.Local);
        }

        /// <summary>
        /// For not checking a single ident use GetObsoleteBackReferencesOfIdent().
        /// </summary>
        private IDictionary<IdentBl.Ident, IList<int>> GetIdentsWithObsoleteBackReferences()
        {
            IDictionary<IdentBl.Ident, IList<int>> result = new PEDictionary<IdentBl.Ident, IList<int>>();
            // The typed foreach over the non-generic result casts each element to IIdent, and the
            // further cast to IdentBl.Ident throws InvalidCastException for any other
            // implementation; only idents with at least one obsolete entry become keys.
            foreach (DOLExternal.Ident.IIdent identExternal in GetAllIdentsOfIdentManager())
            {
                IList<int> obsoleteBackReferences = GetObsoleteBackReferencesOfIdent((IdentBl.Ident) identExternal);
                if (obsoleteBackReferences.Count != 0)
                {
                    result.Add((IdentBl.Ident) identExternal, obsoleteBackReferences);
                }
            }
            return result;
        }

        internal IList<int> GetObsoleteBackReferencesOfIdent(IdentBl.Ident ident)
        {
            IEnumerable<int> backReferencesOfIdent = GetBackReferencesOfIdent(ident);
            return GetObsoleteRefIds(ident, backReferencesOfIdent);
        }

        private IList<int> GetObsoleteRefIds(IdentBl.Ident checkedIdent, IEnumerable<int> refIds)
        {
            IList<int> obsoleteRefIds = new List<int>();
            foreach (var refId in refIds)
            {
                // A RefId that resolves to null, or to an object that is not an IIdentPrivate,
                // reaches IsObsoleteBackRefIdent as null and counts as obsolete.
                IIdentPrivate backRefIdent = ((IBaseIdentManager) m_IdentManager).Get(refId) as IIdentPrivate;
                if (IsObsoleteBackRefIdent(checkedIdent, backRefIdent))
                {
                    obsoleteRefIds.Add(refId);
                }
            }
            return obsoleteRefIds;
        }

        private bool IsObsoleteBackRefIdent(IdentBl.Ident checkedIdent, IIdentPrivate backRefIdent)
        {
            if (backRefIdent == null)
            {
                return true;
            }
            // Example: ident A lists back references 5 and 7; 5 resolves to B, whose dependencies
            // include A, so it is kept; 7 resolves to C, whose dependencies lack A, so the result
            // is [7]. The cast to IIdentInternal throws if the ident does not implement it.
            return !((IIdentInternal) backRefIdent).GetIdents_ThisIdent_DependsOn(true).Contains(checkedIdent);
        }

        private IEnumerable<int> GetBackReferencesOfIdent(IdentBl.Ident ident)
        {
            // A null back-reference list is treated as empty, so the ident yields no obsolete
            // entries.
            return ident.IdentRefIDs_ThatAreDependendOn_ThisIdent ?? new List<int>();
        }
    }
}
