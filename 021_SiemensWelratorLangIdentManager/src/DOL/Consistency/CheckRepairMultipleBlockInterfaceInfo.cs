/*
 * Finds block interface info idents that duplicate one another on the same code block operand,
 * then merges or logs them group by group. Check collects the distinct code block operands
 * referenced by all local block interface info idents. It walks the idents that depend on each
 * operand and files every later duplicate's RefId under the first equal ident seen for that
 * operand. HasErrors, Repair and the logging methods all read the resulting dictionary, so Check
 * must run first, and the others must be passed a key that Check produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces.DomainResult;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.SharedServices.Consistency.KHPPriorV14;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{

    internal class CheckRepairMultipleBlockInterfaceInfo
    {
        private readonly IIdentManager m_IdentManager;
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;
        /// <summary>
        /// Keyed by RefId; any block interface info ident whose RefId is already present here is
        /// left out of duplicate detection.
        /// </summary>
        private readonly IDictionary<int, IdentCheckResult> m_CheckResult;
        private readonly GeneralKHPPriorV14Logger m_GeneralLogger;

        /// <summary>
        /// Maps the first ident of each duplicate group to the RefIds of the later idents found
        /// equal to it; Check only adds to it and nothing here clears it, so a second Check call
        /// appends again.
        /// </summary>
        private readonly IDictionary<BlockInterfaceInfo, List<int>> m_MultipleBlockInterfaceInfoIdents =
            new Dictionary<BlockInterfaceInfo, List<int>>();

        public bool HasErrors => m_MultipleBlockInterfaceInfoIdents.Any();

        public CheckRepairMultipleBlockInterfaceInfo(IIdentManager identManager,
            IIdentManagerConsistencyLogger consistencyLogger,
            GeneralKHPPriorV14Logger generalLogger,
            IDictionary<int, IdentCheckResult> checkResult)
        {
            // Only checkResult is null-checked; the other arguments are stored as given, and a
            // null one throws NullReferenceException when first used.
            if (checkResult == null)
                throw new ArgumentNullException(nameof(checkResult));

            m_IdentManager = identManager;
            m_ConsistencyLogger = consistencyLogger;
            m_GeneralLogger = generalLogger;
            m_CheckResult = checkResult;
        }

        public IDictionary<BlockInterfaceInfo, List<int>> MultipleBlockInterfaceInfoIdents => m_MultipleBlockInterfaceInfoIdents;

        /// <summary>
        /// Checks whether there are multiple BlockInterfaceInfo idents, 
        /// which are dependent on the same CodeBlock operand.
        /// Withdraws multiple BlockInterfaceInfo idents into the member m_MultipleBlockInterfaceInfoIdents.
        /// All other operations have to be performed with the calling method.
        /// </summary>
        public void Check()
        {
            var blockInterfaceInfoIdents = ((IIdentManagerExternal) m_IdentManager).GetIdentsByType(typeof(IBlockInterfaceInfo), false, IdentSearchMode.Local);
            foreach (var codeBlockOperand in GetCodeBlocksOfBlockInterfaceIdents(blockInterfaceInfoIdents))
            {
                // A fresh list per operand, so idents are only compared with others that depend on
                // the same code block operand.
                List<BlockInterfaceInfo> listOfNonDuplicatedBii = new List<BlockInterfaceInfo>();
                foreach (var refId in codeBlockOperand.IdentRefIDs_ThatAreDependendOn_ThisIdent)
                {
                    FindMultipleBlockInterfaceInfoIdents(refId, listOfNonDuplicatedBii);
                }
            }
        }

        private void FindMultipleBlockInterfaceInfoIdents(int refId, List<BlockInterfaceInfo> listOfNonDuplicatedBii)
        {
            // Dependents of the operand can be of any type: anything that is not a
            // BlockInterfaceInfo yields null and is skipped, as are idents already recorded in the
            // check result.
            var bii = ((IBaseIdentManager) m_IdentManager).Get(refId) as BlockInterfaceInfo;
            if (bii == null || m_CheckResult.ContainsKey(bii.RefId))
                return;

            // Example: dependents 10 (ident A), 11 (not a block interface info) and 12 (ident B
            // equal to A) give list [A], skip 11, then store [A] = [12]; B never joins the list,
            // so any later duplicate also matches A.
            foreach (var testedBiiIdent in listOfNonDuplicatedBii)
            {
                if (testedBiiIdent.IsMultipleBlockInterfaceInfoIdent(bii))
                {
                    // no needs to check other idents: in case there are three multiple idents,
                    // the method FindMultipleBlockInterfaceInfoIdents() adds all three bii idents as a bii1 - bii2; bii1 - bii3(!) pair.
                    if (!m_MultipleBlockInterfaceInfoIdents.ContainsKey(testedBiiIdent))
                        m_MultipleBlockInterfaceInfoIdents.Add(testedBiiIdent, new List<int>());

                    m_MultipleBlockInterfaceInfoIdents[testedBiiIdent].Add(bii.RefId);
                    return;
                }
            }
            listOfNonDuplicatedBii.Add(bii);
        }

        private List<CodeBlockOperand> GetCodeBlocksOfBlockInterfaceIdents(
            IEnumerable<IIdent> blockInterfaceInfoIdents)
        {
            List<CodeBlockOperand> codeBlockOperands = new List<CodeBlockOperand>();
            // The typed foreach casts each element, so a non-BlockInterfaceInfo in the result
            // throws InvalidCastException; the Contains test keeps each operand once even when
            // several idents reference it.
            foreach (BlockInterfaceInfo bii in blockInterfaceInfoIdents)
            {
                CodeBlockOperand codeBlockOperand =
                    ((IBaseIdentManager) m_IdentManager).Get(bii.TypeOperandRefId) as CodeBlockOperand;
                if (codeBlockOperand != null && !codeBlockOperands.Contains(codeBlockOperand))
                    codeBlockOperands.Add(codeBlockOperand);
            }

            return codeBlockOperands;
        }

        public void Repair(BlockInterfaceInfo blockInterfaceInfo, IList<IIdent> mergedIdents)
        {
            // The indexer throws KeyNotFoundException when the ident is not a key produced by
            // Check; the same holds for the three log methods below.
            foreach (var refId in m_MultipleBlockInterfaceInfoIdents[blockInterfaceInfo])
            {
                IIdent multipleBii = ((IBaseIdentManager) m_IdentManager).Get(refId);
                // The return ends the whole loop, so the remaining RefIds of this group are not
                // merged either.
                if (multipleBii == null)
                    // since the same bii1 - bii2; bii1 - bii3 pair can be detected twice (see method FindMultipleBlockInterfaceInfoIdents())
                    return;
                blockInterfaceInfo.MergeIdent(multipleBii, mergedIdents, true, true);
            }
        }

        public void LogGeneralKHPPriorV14()
        {
            m_GeneralLogger.Log("LS:0503");
        }

        public void LogCheckError(BlockInterfaceInfo blockInterfaceInfo)
        {
            // Writes one entry per duplicate, pairing the kept ident's RefId with each duplicate
            // RefId.
            foreach (var multipleBiiRefId in m_MultipleBlockInterfaceInfoIdents[blockInterfaceInfo])
                m_ConsistencyLogger.LogCheckError_MultipleBlockInterfaceInfo(blockInterfaceInfo.RefId, multipleBiiRefId, blockInterfaceInfo.Display, blockInterfaceInfo.TypeOperandRefId);
        }

        public void LogCheckError_InsideKHPBlock(BlockInterfaceInfo blockInterfaceInfo)
        {
            foreach (var multipleBiiRefId in m_MultipleBlockInterfaceInfoIdents[blockInterfaceInfo])
                m_ConsistencyLogger.LogCheckError_MultipleBlockInterfaceInfoInsideKHPBlock(blockInterfaceInfo.RefId, multipleBiiRefId, blockInterfaceInfo.Display, blockInterfaceInfo.TypeOperandRefId);
        }

        public void LogRepairSuccess(BlockInterfaceInfo blockInterfaceInfo)
        {
            foreach (var multipleBiiRefId in m_MultipleBlockInterfaceInfoIdents[blockInterfaceInfo])
                m_ConsistencyLogger.LogRepairSuccess_MultipleBlockInterfaceInfo(multipleBiiRefId, blockInterfaceInfo.TypeOperandRefId, blockInterfaceInfo.RefId);
        }

    }
}
