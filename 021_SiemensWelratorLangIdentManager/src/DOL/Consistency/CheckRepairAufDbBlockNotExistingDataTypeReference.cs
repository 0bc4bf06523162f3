using System;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// - Checks / repairs AufDbBlock identes for valid DataTypeReferenceId values.
    /// </summary>
    internal class CheckRepairAufDbBlockNotExistingDataTypeReference
    {
        private readonly IIdentManagerConsistencyLogger m_Logger;
        private readonly IIdentManager m_IdentManager;
        private PEList<AufDBBlock> m_FoundInconsistencyAufDb;

        /// <summary>
        /// Consistency checker for not existing data type references in IDB blocks
        /// </summary>
        /// <param name="identManager">IdentManager interface what we require to read and/or modify Idents.</param>
        /// <param name="logger">Logger instance where we print out the inconsistencies.</param>
        internal CheckRepairAufDbBlockNotExistingDataTypeReference(IIdentManager identManager, IIdentManagerConsistencyLogger logger)
        {
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }
            
            m_Logger = logger;
            m_IdentManager = identManager;
        }

        /// <summary>
        /// Check AufDbBlocks whether they have valid non-zero DataTypeReferenceId values which doesn't contain reference the an existing type.
        /// </summary>
        /// <param name="logErrors">Upon setting to true, inconsistencies will be logged.</param>
        /// <returns>Returns with true if all checks were successful, otherwise returns with false.</returns>
        internal bool Check(bool logErrors)
        {
            bool retVal = true;

            // The result is kept in a field so that Repair can reuse this scan instead of querying
            // a second time.
            m_FoundInconsistencyAufDb = GetAufDbBlocksWithInvalidDataTypeReference();

            if (!m_FoundInconsistencyAufDb.Any())
            {
                return retVal;
            }

            if (logErrors)
            {
                foreach (AufDBBlock aufDb in m_FoundInconsistencyAufDb)
                {
                    m_Logger.LogCheckError_AufDbBlock_NoExistingDataTypeReferenceIdent(aufDb.RefId, aufDb.DataTypeReferenceId);
                }
            }
            retVal = false;

            return retVal;
        }

        /// <summary>
        /// Repairs AufDbBlocks whose data type reference points to a not existing type.
        /// </summary>
        /// <returns>Returns with true if all checks were successful, otherwise returns with false.</returns>
        internal bool Repair()
        {
            // Running Check without logging fills m_FoundInconsistencyAufDb; Repair depends on
            // this call coming first.
            if(Check(logErrors:false))
            {
                return true;
            }

            bool success = true;
            foreach(AufDBBlock aufDbBlock in m_FoundInconsistencyAufDb)
            {
                // The &= keeps every block repaired even after one reports failure, and the method
                // returns false if any did.
                success &= RepairAufDb(aufDbBlock);
            }

            return success;
        }

        /// <summary>
        /// Collects another set of candidates for inconsistent AufDbBlock IIidents.
        /// </summary>
        /// <returns>List of AufDbBlock instances with a not existing data type reference</returns>
        private PEList<AufDBBlock> GetAufDbBlocksWithInvalidDataTypeReference()
        {
            PEList<AufDBBlock> foundInconsistencyAufDbBlocks = new PEList<AufDBBlock>();
            var aufDbBlocks = m_IdentManager.GetIdentsByType(typeof(AufDBBlock), true, IdentSearchMode.NoFilter);
            foreach (IAufDBBlock e in aufDbBlocks)
            {
                // The direct cast throws, rather than giving null, for any ident that is not an
                // AufDBBlock, so the null test below only skips null entries.
                AufDBBlock aufDb = (AufDBBlock)e;

                if (aufDb == null)
                {
                    continue;
                }

                if (aufDb.BlockObject is null)
                {
                    continue;
                }

                // Instance DBs inside a library environment are never reported or repaired.
                if (IecplUtilitiesFacade.Instance.IsInsideLibraryEnvironment(aufDb.BlockObject))
                {
                    continue;
                }

                if (AufDbContainsReferenceToIDb_But_ThisIdentNotExists(aufDb))
                {
                    foundInconsistencyAufDbBlocks.Add(aufDb);
                }
            }

            return foundInconsistencyAufDbBlocks;
        }

        private bool AufDbContainsReferenceToIDb_But_ThisIdentNotExists(AufDBBlock aufDB)
        {
            // A zero reference id means no type is referenced, so it is not an error; only FB and
            // UDT instances whose referenced type cannot be resolved are reported.
            return aufDB.DataTypeReferenceId != 0
                   && IsType_FB_or_UDT(aufDB)
                   && aufDB.GetReferencedType() == null;
        }

        private bool IsType_FB_or_UDT(AufDBBlock aufDbBlock)
        {
            return aufDbBlock.Type.TypeClass == TypeClass.FB || aufDbBlock.Type.TypeClass == TypeClass.UDT;
        }

        private bool RepairAufDb(AufDBBlock aufDbBlock)
        {
            // The old id is captured before the update so the log can show the old and the new
            // reference.
            int oldRefId = aufDbBlock.DataTypeReferenceId;
            aufDbBlock.UpdateRefIdRefType();
            m_Logger.LogRepairSuccess_AufDbBlock_NoExistingDataTypeReferenceIdent(aufDbBlock.RefId,
                                                                                   oldRefId,
                                                                                   aufDbBlock.DataTypeReferenceId);
            return true;
        }
    }
}
