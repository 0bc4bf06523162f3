/*
 * Compares each instruction ident's usage dictionary, keyed by NetId and UId, with its
 * cross-reference locations, in both directions. A usage entry with no matching location goes to
 * the missing-xref list, and a location with no usage entry goes to the missing-usage list. Each
 * entry pairs the instruction's RefId with the key. An instruction is examined only when its
 * location count differs from its usage count. Repair runs Check without logging, removes the
 * usages of the first list and stores them on the ident, adds usages for the second list, and then
 * logs both lists as repaired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairTemplateValuesOfInstruction
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_Logger;
        /// <summary>
        /// Usages that have no matching cross-reference location; Repair deletes these.
        /// </summary>
        private readonly IList<Tuple<int, InstructionUsageKey>> m_MissingXrefs;
        /// <summary>
        /// Cross-reference locations that have no usage entry; Repair adds a usage for each.
        /// </summary>
        private readonly IList<Tuple<int, InstructionUsageKey>> m_MissingInstructionUsages;

        internal CheckRepairTemplateValuesOfInstruction(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            // Both dependencies are required; a null argument throws before any field is set.
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            if (consistencyLogger == null)
            {
                throw new ArgumentNullException("consistencyLogger");
            }
            m_IdentManager = identManager;
            m_Logger = consistencyLogger;
            m_MissingXrefs = new List<Tuple<int, InstructionUsageKey>>();
            m_MissingInstructionUsages = new List<Tuple<int, InstructionUsageKey>>();
        }

        internal bool Check(bool logErrors = true)
        {
            InitializeMembers();
            if (logErrors)
            {
                LogErrors();
            }
            // True only when neither direction found a mismatch in any instruction that was
            // examined.
            return !m_MissingXrefs.Any() && !m_MissingInstructionUsages.Any();
        }

        internal bool Repair()
        {
            // Check refills both lists, so the repair steps below act on the current state and not
            // on an earlier Check.
            if (Check(logErrors: false))
            {
                return true;
            }
            // Removal runs before addition; the success log afterwards reports every entry from
            // both lists, including entries whose instruction could not be resolved and was
            // skipped.
            DeleteRedundantInstructionUsages();
            AddMissingInstructionUsages();
            LogRepair();
            return true;
        }

        private void AddMissingInstructionUsages()
        {
            foreach (Tuple<int, InstructionUsageKey> missingInstructionUsage in m_MissingInstructionUsages)
            {
                AddMissingInstructionUsage(missingInstructionUsage);
            }
        }

        private void AddMissingInstructionUsage(Tuple<int, InstructionUsageKey> missingInstructionUsage)
        {
            // If the RefId no longer resolves, or the ident does not implement
            // IInstructionPrivate, the as cast yields null and the entry is silently skipped.
            var instructionIdent = m_IdentManager.Get(missingInstructionUsage.Item1) as IInstructionPrivate;
            instructionIdent?.InstructionUsages.AddUsage(missingInstructionUsage.Item2.NetId, missingInstructionUsage.Item2.UId);
        }

        private void DeleteRedundantInstructionUsages()
        {
            foreach (Tuple<int, InstructionUsageKey> missingXref in m_MissingXrefs)
            {
                DeleteRedundantInstructionUsage(missingXref);
            }
        }

        private void DeleteRedundantInstructionUsage(Tuple<int, InstructionUsageKey> missingXref)
        {
            var instructionIdent = m_IdentManager.Get(missingXref.Item1) as IInstructionPrivate;
            instructionIdent?.InstructionUsages.RemoveUsage(missingXref.Item2.NetId, missingXref.Item2.UId);
            // Only a resolved instruction has its changed usages stored back on the ident.
            if (instructionIdent == null)
            {
                return;
            }
            instructionIdent.InstructionUsages.StoreUsagesOnIdent();
        }

        private void LogErrors()
        {
            foreach (Tuple<int, InstructionUsageKey> missingXrefInfo in m_MissingXrefs)
            {
                m_Logger.LogCheckError_InstructionUsageMissingXref(missingXrefInfo.Item1, missingXrefInfo.Item2.NetId, missingXrefInfo.Item2.UId);
            }
            foreach (Tuple<int, InstructionUsageKey> missingTemplateValueInfo in m_MissingInstructionUsages)
            {
                m_Logger.LogCheckError_InstructionUsageMissingUsage(missingTemplateValueInfo.Item1, missingTemplateValueInfo.Item2.NetId, missingTemplateValueInfo.Item2.UId);
            }
        }

        private void LogRepair()
        {
            foreach (Tuple<int, InstructionUsageKey> missingXrefInfo in m_MissingXrefs)
            {
                m_Logger.LogRepairSuccess_InstructionUsageMissingXref(missingXrefInfo.Item1, missingXrefInfo.Item2.NetId, missingXrefInfo.Item2.UId);
            }
            foreach (Tuple<int, InstructionUsageKey> missingTemplateValueInfo in m_MissingInstructionUsages)
            {
                m_Logger.LogRepairSuccess_InstructionUsageMissingUsage(missingTemplateValueInfo.Item1, missingTemplateValueInfo.Item2.NetId, missingTemplateValueInfo.Item2.UId);
            }
        }

        private void InitializeMembers()
        {
            m_MissingXrefs.Clear();
            m_MissingInstructionUsages.Clear();
            // The Cast throws InvalidCastException if an ident returned for IInstruction does not
            // implement IInstructionPrivate.
            foreach (IInstructionPrivate instructionIdent in m_IdentManager.GetIdentsByType(typeof(IInstruction), false).Cast<IInstructionPrivate>())
            {
                CheckInstructionIdent(instructionIdent);
            }
        }

        private void CheckInstructionIdent(IInstructionPrivate instructionIdent)
        {
            int numLocations = instructionIdent.NumLocations;
            // Equal counts skip the instruction entirely, even when the keys disagree. With usages
            // (1,5),(2,7) and locations (1,5),(3,9), the counts are 2 and 2, so nothing is
            // recorded. With usages (1,5) and locations (1,5),(3,9), the counts differ, and (3,9)
            // is recorded as a missing usage.
            if (numLocations == instructionIdent.InstructionUsageDictionary.Count)
            {
                return;
            }
            // Both directions run, so a single instruction can contribute entries to both lists.
            CheckIfXrefContainsAllTemplateValueLocations(instructionIdent);
            CheckIfTemplateValuesContainAllXrefs(instructionIdent);
        }

        private void CheckIfTemplateValuesContainAllXrefs(IInstructionPrivate instructionIdent)
        {
            IEnumerable<CrossRefLocation> xRefLocations = instructionIdent.Locations;
            foreach (CrossRefLocation xRefLocation in xRefLocations)
            {
                CheckIfInstructionUsagesContainXref(instructionIdent, xRefLocation);
            }
        }

        private void CheckIfInstructionUsagesContainXref(IInstructionPrivate instructionIdent, CrossRefLocation xref)
        {
            // This lookup relies on the dictionary's key equality for InstructionUsageKey, while
            // XrefContainsUsage compares NetId and UId field by field.
            var key = new InstructionUsageKey { NetId = xref.NetId, UId = xref.UId };
            if (instructionIdent.InstructionUsageDictionary.TryGetValue(key, out InstructionUsageValue value))
            {
                return;
            }
            SaveMissingInstructionUsage(instructionIdent, key);
        }

        private void CheckIfXrefContainsAllTemplateValueLocations(IInstructionPrivate instructionIdent)
        {
            foreach (KeyValuePair<InstructionUsageKey, InstructionUsageValue> templateValueLocationPair in instructionIdent.InstructionUsageDictionary)
            {
                if (XrefContainsUsage(instructionIdent.Locations, templateValueLocationPair.Key) == false)
                {
                    SaveMissingXref(instructionIdent, templateValueLocationPair.Key);
                }
            }
        }

        /// <summary>
        /// A linear scan that runs once per usage entry, so the cost is usages times locations; 3
        /// usages and 2 locations take up to 6 comparisons.
        /// </summary>
        private bool XrefContainsUsage(IEnumerable<CrossRefLocation> xRefLocations, InstructionUsageKey instructionUsageKey)
        {
            foreach (CrossRefLocation xRefLocation in xRefLocations)
            {
                if (xRefLocation.NetId == instructionUsageKey.NetId && xRefLocation.UId == instructionUsageKey.UId)
                {
                    return true;
                }
            }
            return false;
        }

        private void SaveMissingXref(IInstructionPrivate instructionIdent, InstructionUsageKey instructionUsageKey)
        {
            m_MissingXrefs.Add(new Tuple<int, InstructionUsageKey>(instructionIdent.RefId, instructionUsageKey));
        }

        private void SaveMissingInstructionUsage(IInstructionPrivate instructionIdent, InstructionUsageKey instructionUsageKey)
        {
            m_MissingInstructionUsages.Add(new Tuple<int, InstructionUsageKey>(instructionIdent.RefId, instructionUsageKey));
        }
    }
}
