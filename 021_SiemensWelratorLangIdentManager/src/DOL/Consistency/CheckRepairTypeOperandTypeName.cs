/*
 * Checks type operand idents of the context block: each one flagged by bit 8192 in the precomputed
 * check result is compared with the type name of a freshly created ImType. Mismatches are
 * collected together with the expected name. The check is skipped, returning true, when there is
 * no context block, on classic PLC targets, in library contexts, for active know-how protection,
 * or when the block is not up to date. Repair runs Check without logging. In one transaction it
 * then calls AdaptType on each collected operand, logs the old and new names, and marks the block
 * as recompiled.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal sealed class CheckRepairTypeOperandTypeName
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_Logger;
        /// <summary>
        /// Recreated at the start of every Check and null before the first one; Repair relies on
        /// the Check it runs having filled it.
        /// </summary>
        private IDictionary<ITypeOperand, string> m_IdentsToRepair;
        private readonly IDictionary<int, IdentCheckResult> m_CheckResult;

        internal CheckRepairTypeOperandTypeName(IIdentManager identManager, IIdentManagerConsistencyLogger logger, IDictionary<int, IdentCheckResult> checkResult)
        {
            m_IdentManager = identManager ?? throw new ArgumentNullException("identManager");
            m_Logger = logger ?? throw new ArgumentNullException("logger");
            m_CheckResult = checkResult ?? throw new ArgumentNullException("checkResult");
        }

        internal bool Check(bool logErrors = true)
        {
            // The dictionary is created before the early returns, so every skip path leaves it
            // empty and Repair then has nothing to adapt.
            m_IdentsToRepair = new Dictionary<ITypeOperand, string>();
            // Combined with &= across the loop, so one mismatch makes the result false while the
            // loop still collects every other mismatch.
            bool checkResult = true;
            IIECPLObject contextBl = m_IdentManager.ExternalContext.ContextBL;
            if (contextBl == null)
            {
                return true;
            }
            if (((IIdentManagerPrivate)m_IdentManager).Context.Target.IsClassicPLC)
            {
                return true;
            }
            if (IsLibraryElement())
            {
                return true;
            }
            if (IsKnowHowProtected(contextBl))
            {
                return true;
            }
            // Only blocks in the UpToDate change state are checked.
            if (!CheckIfBlockIsUpToDate(contextBl))
            {
                return true;
            }
            foreach (IIdent ident in m_IdentManager.GetIdentsByType(typeof(ITypeOperand), true))
            {
                // Idents that do not match the ITypeOperand pattern are ignored rather than
                // causing an exception.
                if (ident is ITypeOperand typeOperand)
                {
                    checkResult &= CheckType(typeOperand);
                }
            }
            if (logErrors)
            {
                foreach (KeyValuePair<ITypeOperand, string> dbBlockIdentReplacementType in m_IdentsToRepair)
                {
                    var dbBlockIdentToRepair = (IOperandPrivate)dbBlockIdentReplacementType.Key;
                    LogCheckError(dbBlockIdentToRepair, dbBlockIdentReplacementType.Value);
                }
            }
            return checkResult;
        }

        private bool CheckType(ITypeOperand typeOperand)
        {
            // Only operands that have a check result entry with the 8192 bit set are examined; a
            // state of 8193 passes the mask, and a state of 4096 does not.
            if (m_CheckResult.TryGetValue(typeOperand.RefId, out var identState) && ((long)identState.IdentState & 8192L) == 8192)
            {
                var imType = ((ITypeOperandPrivate)typeOperand).CreateImType();
                var type = ((IOperandPrivate)typeOperand).ImType;
                // A missing type or missing name on either side counts as consistent, so such
                // operands are never repaired.
                if (imType == null || imType.Name == null || type == null || type.Name == null)
                {
                    return true;
                }
                // The comparison is delegated to IsTypeNameDifferent rather than done here as a
                // plain string comparison.
                if (((IOperandPrivate)typeOperand).IsTypeNameDifferent(imType.Name))
                {
                    // Dictionary.Add throws if the same operand is returned twice within one
                    // Check.
                    m_IdentsToRepair.Add(typeOperand, imType.Name);
                    return false;
                }
            }
            return true;
        }

        public bool Repair()
        {
            if (Check(logErrors: false))
            {
                return true;
            }
            using (m_IdentManager.OpenTransaction())
            {
                foreach (KeyValuePair<ITypeOperand, string> dbBlockIdentReplacementType in m_IdentsToRepair)
                {
                    var dbBlockIdentToRepair = (IOperandPrivate)dbBlockIdentReplacementType.Key;
                    // The name is read before AdaptType so that the success log can report the
                    // type name as it was before adaptation.
                    string oldTypeName = dbBlockIdentToRepair.ImType.Name;
                    ((ITypeOperandPrivate)dbBlockIdentToRepair).AdaptType();
                    LogRepairSuccess(dbBlockIdentToRepair, oldTypeName);
                }
                // Runs inside the same transaction, after all operands have been adapted.
                SetBlockOutOfDate();
            }
            return true;
        }

        private bool IsLibraryElement()
        {
            // Both internal and global library contexts are excluded.
            if (m_IdentManager.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.InternalLibrary || m_IdentManager.WorkingContext.WorkingContextEnvironment == WorkingContextEnvironment.GlobalLibrary)
            {
                return true;
            }
            return false;
        }

        private bool IsKnowHowProtected(IIECPLObject block)
        {
            // Both conditions must hold: know-how protection must exist and be active.
            if (block.IsKnowHowProtected && block.IsKnowHowProtectionActive(false))
            {
                return true;
            }
            return false;
        }

        private bool CheckIfBlockIsUpToDate(IIECPLObject block)
        {
            return block.CurrentChangeState == ChangeState.UpToDate;
        }

        private void SetBlockOutOfDate()
        {
            IIECPLObject contextBl = m_IdentManager.ExternalContext.ContextBL;
            // The guards are repeated because this method reads ContextBL again on its own.
            if (contextBl == null || IsLibraryElement() || IsKnowHowProtected(contextBl))
            {
                return;
            }
            // Recompiled is not UpToDate, so a later Check on this block returns true early until
            // its change state becomes UpToDate again.
            contextBl.CurrentChangeState = ChangeState.Recompiled;
        }

        private void LogCheckError(IOperandPrivate dbBlockIdentToRepair, string expectedTypeName)
        {
            // Logs the operand's current, not yet adapted, type name next to the expected one.
            m_Logger.LogCheckError_TypeOperand_InvalidTypeName(dbBlockIdentToRepair.RefId, dbBlockIdentToRepair.GetType().Name, dbBlockIdentToRepair.ImType.Name, expectedTypeName);
        }

        private void LogRepairSuccess(IOperandPrivate dbBlockIdent, string oldTypeName)
        {
            // The new name is read from ImType after AdaptType has run.
            m_Logger.LogRepairSuccess_TypeOperand_InvalidTypeName(dbBlockIdent.RefId, dbBlockIdent.GetType().Name, oldTypeName, dbBlockIdent.ImType.Name);
        }
    }
}
