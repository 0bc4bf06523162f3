/*
 * Finds type operands that are code block operands or DB blocks with Number -1 and flags those
 * that still carry a name or a linked block. Check rebuilds two lists of flagged operands, one per
 * fault, and can log each fault. Repair runs Check without logging to fill those lists. Then,
 * inside one ident manager transaction, it clears the names, unlinks the blocks and logs each
 * repair. The two list fields are the only state the methods share.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Class for CheckConsistency/Repair Feature of UC Type Operand attribute inconsistency.
    /// </summary>
    internal class CheckRepairUCIdents
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// Flagged operands with a non-empty name; Check writes this list and Repair reads it.
        /// </summary>
        private IList<ITypeOperand> m_TypeOperandsToRepairName;
        /// <summary>
        /// Flagged operands with a linked block; Check writes this list and Repair reads it.
        /// </summary>
        private IList<ITypeOperand> m_TypeOperandsToRepairLink;
        /// <summary>
        /// CheckRepairUCIdents Constructor.
        /// </summary>
        /// <param name="identManager">IdentManager object.</param>
        /// <param name="consistencyLogger">CheckConsistencyLogger object.</param>
        public CheckRepairUCIdents(IIdentManager identManager, IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
        }
        /// <summary>
        /// Check if CheckConsistency detect UC Type Operand with invalid attribute.
        /// </summary>
        /// <param name="logErrors">If logErrors is true ConsistencyLogger logs Errors otherwise it's not. </param>
        /// <returns> Returns true if no errors found and returns false when errors found.</returns>
        public bool Check(bool logErrors = true)
        {
            // New lists on every call, so a later Repair acts only on what the latest Check found.
            m_TypeOperandsToRepairName = new PEList<ITypeOperand>();
            m_TypeOperandsToRepairLink = new PEList<ITypeOperand>();
            IEnumerable<IIdent> typeOperandIdents = m_IdentManager.GetIdentsByType(typeof(ITypeOperand), true, IdentSearchMode.All);
            // Stays true until a fault is seen, so true means consistent, as the documented return
            // value states.
            bool typeOperandErrorfound = true;
            foreach (ITypeOperand typeOperandIdent in typeOperandIdents)
            {
                if (IsUCTypeOperand(typeOperandIdent))
                {
                    // Name and link are tested separately, so an operand with both faults goes
                    // into both lists and gets two log entries.
                    if (HasUCTypeOperandName(typeOperandIdent))
                    {
                        m_TypeOperandsToRepairName.Add(typeOperandIdent);
                        typeOperandErrorfound = false;
                        if (logErrors)
                        {
                            m_ConsistencyLogger.LogCheckError_UCTypeOperand_NameExists(typeOperandIdent.RefId);
                        }
                    }
                    if (HasUCTypeOperandLink(typeOperandIdent))
                    {
                        m_TypeOperandsToRepairLink.Add(typeOperandIdent);
                        typeOperandErrorfound = false;
                        if (logErrors)
                        {
                            m_ConsistencyLogger.LogCheckError_UCTypeOperand_LinkExists(typeOperandIdent.RefId);
                        }
                    }
                }
            }
            return typeOperandErrorfound;
        }
        /// <summary>
        /// Repairs UC Type Operands with invalid attribute.
        /// </summary>
        /// <returns> Returns true when successfully repaired else returns false.</returns>
        public bool Repair()
        {
            // Check fills the lists Repair iterates, with its error logging turned off so only
            // repair successes are logged. When nothing is flagged, no transaction is opened and
            // nothing changes.
            if (Check(false))
            {
                return true;
            }
            // All name and link edits of this pass run inside this single transaction.
            using (m_IdentManager.OpenTransaction())
            {
                // repair type operands with name
                foreach (ITypeOperand typeOperandIdent in m_TypeOperandsToRepairName)
                {
                    this.RepairUCTypeOperandName(typeOperandIdent);
                }
                // repair type operands with link
                foreach (ITypeOperand typeOperandIdent in m_TypeOperandsToRepairLink)
                {
                    this.RepairUCTypeOperandLink(typeOperandIdent);
                }
            }
            // Returns true once both loops finish, because the repair helpers return no result
            // that could signal a failure.
            return true;
        }
        private bool IsUCTypeOperand(ITypeOperand typeOperandIdent)
        {
            // A code block operand with Number -1 qualifies, but the same operand with Number 3
            // does not. Other ITypeOperand kinds never qualify, whatever their number.
            return (typeOperandIdent is ICodeBlockOperand || typeOperandIdent is IDBBlock) && (typeOperandIdent.Number == -1);
        }
        private bool HasUCTypeOperandName(ITypeOperand typeOperandIdent)
        {
            // Both null and "" count as no name, so the empty string written by
            // RepairUCTypeOperandName clears this fault.
            return !string.IsNullOrEmpty(typeOperandIdent.Name);
        }
        private bool HasUCTypeOperandLink(ITypeOperand typeOperandIdent)
        {
            // A non-null result from GetBlock counts as a link. RepairUCTypeOperandLink removes it
            // by passing null to SetLinkedBlock.
            return typeOperandIdent.GetBlock() != null;
        }
        private void RepairUCTypeOperandName(ITypeOperand typeOperandIdent)
        {
            ((TypeOperand)typeOperandIdent).Name = string.Empty;
            // Logged after the name is cleared.
            m_ConsistencyLogger.LogRepairSuccess_UCTypeOperand_NameExists(typeOperandIdent.RefId);
        }
        private void RepairUCTypeOperandLink(ITypeOperand typeOperandIdent)
        {
            ((TypeOperand)typeOperandIdent).SetLinkedBlock(null, false);
            // Logged after the link is cleared.
            m_ConsistencyLogger.LogRepairSuccess_UCTypeOperand_LinkExists(typeOperandIdent.RefId);
        }
    }
}
