/*
 * Finds shared or shared-array DB block idents that still carry either of two instance-DB relation
 * flags, using the ident manager's query for all DB blocks. In check mode each such block is
 * logged and the result turns false. In repair mode both flags are cleared inside a transaction
 * opened per block, and the repair is logged. The constructor requires a logger, and the check
 * method requires an ident manager.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal sealed class CheckRepairDBBlockIdentState
    {
        private readonly IIdentManagerConsistencyLogger m_Logger;

        internal CheckRepairDBBlockIdentState(IIdentManagerConsistencyLogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            m_Logger = logger;
        }

        internal bool CheckAndRepairDBBlockIdentState(IIdentManager identManager, bool repair)
        {
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            // Stays true in repair mode, because every defect found there is repaired; only check
            // mode makes it false.
            bool toReturn = true;
            foreach (IIdent dbBlock in identManager.GetIdentsByType(typeof(IDBBlock), true))
            {
                DBBlock dbBlockIdent = dbBlock as DBBlock;
                // Idents returned for IDBBlock that are not DBBlock instances are skipped silently
                // by the as-cast and null test.
                if (dbBlockIdent != null && IsSharedDbWithExclusiveInstanceDbState(dbBlockIdent))
                {
                    if (!repair)
                    {
                        LogThatDefectIsDetected(dbBlockIdent);
                        toReturn = false;
                        continue;
                    }

                    // The transaction is opened only when something has to change, and each
                    // defective block gets its own transaction.
                    using (identManager.OpenTransaction())
                    {
                        RemoveExclusiveInstanceDbStates(dbBlockIdent);
                    }
                    LogThatDefectIsRepaired(dbBlockIdent);
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Both flags are removed with bitwise AND-NOT, and the other flags are kept. If nothing
        /// else was set, so the state now equals UNDEFINED, the block is marked SHARED_DB so that
        /// it keeps a defined state.
        /// </summary>
        private static void RemoveExclusiveInstanceDbStates(DBBlock dbBlockIdent)
        {
            dbBlockIdent.IdentState &= ~IdentStates.HAS_INSTANCE_DB_RELATION_TO_ALL_EXTERNAL_FBS;
            dbBlockIdent.IdentState &= ~IdentStates.HAS_INSTANCE_DB_RELATION_DUE_TO_SPECIAL_COMPILE_OPTION;

            if (dbBlockIdent.IdentState == IdentStates.UNDEFINED)
            {
                dbBlockIdent.IdentState = IdentStates.SHARED_DB;
            }
        }

        /// <summary>
        /// Both conditions must hold. Instance DBs carrying these flags are not treated as defects.
        /// </summary>
        private static bool IsSharedDbWithExclusiveInstanceDbState(DBBlock dbBlockIdent)
        {
            return HasExplicitInstanceDbRelatedStates(dbBlockIdent) && IsSharedDbOrArrayDb(dbBlockIdent);
        }

        private static bool IsSharedDbOrArrayDb(DBBlock dbBlockIdent)
        {
            var dbType = dbBlockIdent.TypeOfDB;
            return dbType == DatablockType.SHARED || dbType == DatablockType.SHARED_ARRAY;
        }

        private static bool HasExplicitInstanceDbRelatedStates(DBBlock dbBlockIdent)
        {
            // Each flag is tested on its own, so a block with only one of the two still qualifies.
            return (dbBlockIdent.IdentState & IdentStates.HAS_INSTANCE_DB_RELATION_TO_ALL_EXTERNAL_FBS) != IdentStates.UNDEFINED
                   || (dbBlockIdent.IdentState & IdentStates.HAS_INSTANCE_DB_RELATION_DUE_TO_SPECIAL_COMPILE_OPTION) !=
                   IdentStates.UNDEFINED;
        }

        private void LogThatDefectIsRepaired(DBBlock dbBlockIdent)
        {
            m_Logger.LogRepairSuccess_DBBlock_SharedDBHasInstanceDBSpecificState(dbBlockIdent.Display, dbBlockIdent.RefId);
        }

        private void LogThatDefectIsDetected(DBBlock dbBlockIdent)
        {
            m_Logger.LogCheckError_DBBlock_SharedDBHasInstanceDBSpecificState(dbBlockIdent.Display, dbBlockIdent.RefId);
        }
    }
}
