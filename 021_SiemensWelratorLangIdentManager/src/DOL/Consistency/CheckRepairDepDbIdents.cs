/*
 * Finds dependent DB idents whose list of idents they depend on contains ref IDs that do not
 * resolve to a GlobalAccess ident. The offending IDs are collected per dependent DB in a
 * dictionary. Check rebuilds that dictionary on every call and can log each bad entry. Repair runs
 * Check without logging and, if anything was found, removes all recorded references in one
 * transaction. It then logs each removal from the same dictionary, so the logs match exactly what
 * was removed.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal sealed class CheckRepairDepDbIdents
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// The key is a dependent DB's RefId, and the value is the ref IDs from its dependency list
        /// that are not GlobalAccess idents. Only dependent DBs with at least one such ID get a
        /// key.
        /// </summary>
        private readonly IDictionary<int, List<int>> m_WrongInternalReferencesDebDbDependsOn;

        public CheckRepairDepDbIdents(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_WrongInternalReferencesDebDbDependsOn = new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Returns true when no wrong reference was found. Every call rescans from an empty
        /// dictionary.
        /// </summary>
        public bool Check(bool logErrors = true)
        {
            InitializeMember();
            if (logErrors)
            {
                LogError();
            }
            return FoundWrongInternalReferencesDebDnDependsOn();
        }

        public bool Repair()
        {
            // The silent Check refills the dictionary. When it is empty, Repair returns without
            // opening a transaction or logging.
            if (Check(false))
            {
                return true;
            }
            using (m_IdentManager.OpenTransaction())
            {
                RemoveWrongInternalReferencesDebDbDependsOn();
            }
            LogRepair();
            // Once removal has run, true is reported without checking the result again.
            return true;
        }

        private void InitializeMember()
        {
            m_WrongInternalReferencesDebDbDependsOn.Clear();
            // The foreach casts each returned ident to DepDBBlock, so an ident of any other class
            // would raise InvalidCastException.
            foreach (DepDBBlock depDbIdent in m_IdentManager.GetIdentsByType(typeof(IDepDBBlock), false))
            {
                SaveWrongInternalReferencesDebDependsOn(depDbIdent);
            }
        }

        private void SaveWrongInternalReferencesDebDependsOn(DepDBBlock depDbIdent)
        {
            List<int> wrongInternalReferences = new List<int>();
            // Example: with dependency IDs [10, 11, 12], where only 11 resolves to a GlobalAccess,
            // the list [10, 12] is stored under this dependent DB's RefId.
            foreach (int identRefId in depDbIdent.IdentRefIDs_ThatAreDependendOn_ThisIdent)
            {
                AddWrongIdentRefIDsThatAreDependendOnDebDbIdent(identRefId, wrongInternalReferences);
            }
            AddWrongInternalReferenceInformationForDebDbIdent(depDbIdent.RefId, wrongInternalReferences);
        }

        private void AddWrongIdentRefIDsThatAreDependendOnDebDbIdent(int identRefId, List<int> wrongInternalReferences)
        {
            IIdent ident = m_IdentManager.Get(identRefId);
            // The is-test yields false for a null result, so an ID that resolves to nothing also
            // counts as wrong.
            if (!IsGlobalAccessIdent(ident))
            {
                wrongInternalReferences.Add(identRefId);
            }
        }

        private void AddWrongInternalReferenceInformationForDebDbIdent(int depDbIdentRefId, List<int> wrongInternalReferences)
        {
            // Empty lists are not stored, so the dictionary's emptiness alone decides Check's
            // result.
            if (wrongInternalReferences.Any())
            {
                m_WrongInternalReferencesDebDbDependsOn.Add(depDbIdentRefId, wrongInternalReferences);
            }
        }

        private bool IsGlobalAccessIdent(IIdent ident)
        {
            return ident is GlobalAccess;
        }

        private void RemoveWrongInternalReferencesDebDbDependsOn()
        {
            foreach (KeyValuePair<int, List<int>> pair in m_WrongInternalReferencesDebDbDependsOn)
            {
                RemoveInternalReference(pair);
            }
        }

        private void RemoveInternalReference(KeyValuePair<int, List<int>> pair)
        {
            // The key was taken from a DepDBBlock during the preceding scan in Check, so the
            // as-cast is expected to succeed here.
            DepDBBlock depDbIdent = m_IdentManager.Get(pair.Key) as DepDBBlock;
            foreach (int internalReference in pair.Value)
            {
                depDbIdent.RemoveInternalReference(internalReference);
            }
        }

        private bool FoundWrongInternalReferencesDebDnDependsOn()
        {
            // Returns true only when the dictionary is empty, meaning no wrong reference was
            // recorded.
            return !m_WrongInternalReferencesDebDbDependsOn.Any();
        }

        private void LogRepair()
        {
            // Runs after the transaction and writes one log line per removed reference.
            foreach (KeyValuePair<int, List<int>> pair in m_WrongInternalReferencesDebDbDependsOn)
            {
                LogRepairInfo(pair);
            }
        }

        private void LogRepairInfo(KeyValuePair<int, List<int>> pair)
        {
            foreach (int identRefId in pair.Value)
            {
                m_ConsistencyLogger.LogRepairSuccess_DebDbWithWrongInternalReference(pair.Key, identRefId);
            }
        }

        private void LogError()
        {
            foreach (KeyValuePair<int, List<int>> pair in m_WrongInternalReferencesDebDbDependsOn)
            {
                LogErrorInfo(pair);
            }
        }

        private void LogErrorInfo(KeyValuePair<int, List<int>> pair)
        {
            foreach (int identRefId in pair.Value)
            {
                m_ConsistencyLogger.LogCheckError_DebDbWithWrongInternalReference(pair.Key, identRefId);
            }
        }
    }
}
