/*
 * Builds plus statements for one operation and attaches debug values, so that debug requests an
 * optimizer has merged share the debug value of another UId. CreatePlusStatements first asks the
 * optimizer for groups (key UId mapped to references and flags) and then builds the statements.
 * After that, it attaches each grouped reference to the debug value recorded under its key in
 * m_DebugValueMap, which OnAttachedDebugValue fills. Each such attachment also records reference
 * UId to key UId in m_MapOfOptimizedUIdToSourceUId. IntegrateDebugRequests later uses that map to
 * redirect node requests to the source debug value. Integration runs after statement creation, so
 * entries recorded while the statements were built are available to it.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    internal class PlusStatementsGeneratorOptimized : PlusStatementsGeneratorBase
    {
        private readonly IDebugRequestOptimizer m_DebugRequestOptimizer;
        /// <summary>
        /// UId to the last debug value attached for it, together with the operand runtime id used
        /// for monitoring it.
        /// </summary>
        private readonly Dictionary<int, Tuple<IDebugValue, RId2>> m_DebugValueMap = new Dictionary<int, Tuple<IDebugValue, RId2>>();

        /// <summary>
        /// UId of a reference whose request was optimized, mapped to the key UId whose debug value
        /// it reuses.
        /// </summary>
        private readonly Dictionary<int, int> m_MapOfOptimizedUIdToSourceUId = new Dictionary<int, int>();

        public PlusStatementsGeneratorOptimized(ICompileUnit compileUnit, IPlusStatementFactory plusStatementFactory, IDebugRequestOptimizer debugRequestOptimizer, Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugInfoCreator debugInfoCreator, Lang.FLDiagram.DebugInfo.IDebugOperandReader debugOperandReader)
            : base(compileUnit, plusStatementFactory, debugInfoCreator, debugOperandReader)
        {
            m_DebugRequestOptimizer = debugRequestOptimizer;
        }

        protected override List<IPlusStatement> CreatePlusStatements(PlusOperator operation, ICallInfo callInfo, Condition condition, bool negatedFlag, bool condFlag, bool enoFlag, bool writeFlag, bool noInterruptFlag, TypeClass[] types, IList<IReference> operands, IList<IReference> actualValues)
        {
            // Grouping is requested before the statements are built; the groups are only applied
            // afterwards, once the debug value map has been filled.
            Dictionary<int, List<System.Tuple<IReference, DebugRequestFlags>>> optimizedDebugRequests = m_DebugRequestOptimizer.OptimizeDebugRequest(operation, operands);
            List<IPlusStatement> plusStatements = CreatePlusStatementsWithoutOptimizedDebugRequests(operation, callInfo, condition, negatedFlag, condFlag, enoFlag, writeFlag, noInterruptFlag, types, operands, actualValues);

            IntegrateTheOptimizedRequests(optimizedDebugRequests);

            return plusStatements;
        }

        protected override void AddCallInfoToPlusStatement(IPlusStatement plusStatement, ICallInfo callInfo)
        {
            plusStatement.CallInfo = callInfo;

            // Call parameters are numbered from 1 while operand indices start at 0, so parameter 1
            // is passed as index 0; parameters without an actual reference are skipped.
            for (int paramNo = 1; paramNo <= callInfo.ParaNum; paramNo++)
            {
                IReference paramReference = callInfo.GetActPara(paramNo);
                if (paramReference != null)
                {
                    AddDebugResponseToOperand(plusStatement.UId, paramReference, paramNo - 1);
                }
            }
        }

        protected override void OnAttachedDebugValue(int uid, RId2 operandRid, IDebugValue debugValue)
        {
            // The indexer overwrites, so a repeated UId keeps only the latest debug value and
            // operand rid, without throwing.
            m_DebugValueMap[uid] = new Tuple<IDebugValue, RId2>(debugValue, operandRid);
        }

        public override void IntegrateDebugRequests(Dictionary<int, List<NodeDebugInfo>> debugRequests, Func<IDebugValue, NodeDebugInfo, IDebugValue> debugValueProvider)
        {
            foreach (KeyValuePair<int, List<NodeDebugInfo>> debugRequest in debugRequests)
            {
                Tuple<IDebugValue, RId2> debugValueToAttachTo;
                // Case when the debug info is optimized, we need to get the information from where we copy from.
                int uIdToRetrieve = m_MapOfOptimizedUIdToSourceUId.TryGetValue(debugRequest.Key, out uIdToRetrieve) ? uIdToRetrieve : debugRequest.Key;
                // With no mapping, the request's own UId is used; for example, a request keyed 12
                // and mapped to 7 reads the entry stored for 7. If neither UId has an entry, the
                // request is dropped silently.
                if (m_DebugValueMap.TryGetValue(uIdToRetrieve, out debugValueToAttachTo))
                {
                    foreach (NodeDebugInfo nodeDebugInfo in debugRequest.Value)
                    {
                        // Each node gets its own value from the provider and keeps its own UId and
                        // flag, but reuses the operand rid stored with the source value.
                        AttachToThisDebugValue(debugValueProvider(debugValueToAttachTo.Item1, nodeDebugInfo), CompileUnit.RefID, nodeDebugInfo.UId, nodeDebugInfo.DebugRequestFlag, debugValueToAttachTo.Item2);
                    }
                }
            }
        }


        private List<IPlusStatement> CreatePlusStatementsWithoutOptimizedDebugRequests(PlusOperator operation, ICallInfo callInfo, Condition condition, bool negatedFlag, bool condFlag, bool enoFlag, bool writeFlag, bool noInterruptFlag, TypeClass[] types, IList<IReference> operands, IList<IReference> nonUsedActualValuesInDebug)
        {
            List<IPlusStatement> plusStatements = new List<IPlusStatement>();

            // A label produces no statement of its own; only operand 0 is read, and only when it
            // carries a debug request, so a label needs at least one operand.
            if (operation == PlusOperator.E_LABEL)
            {
                if (operands[0].DebugRequest == DebugRequestFlags.None)
                {
                    return plusStatements;
                }

                ReadOperand(plusStatements, nonUsedActualValuesInDebug, operands[0], operands[0].DebugRequest);
                return plusStatements;
            }

            // Reads for the DebugType flag are placed before the operation statement and reads for
            // RightSide after it, and MergePlusStatements then runs over the whole list.
            ReadOperands(plusStatements, operands, nonUsedActualValuesInDebug, DebugRequestFlags.DebugType);

            IPlusStatement statement = CreatePlusStatement(operation, callInfo, condition, negatedFlag, condFlag, enoFlag, writeFlag, noInterruptFlag, types, operands);
            plusStatements.Add(statement);

            ReadOperands(plusStatements, operands, nonUsedActualValuesInDebug, DebugRequestFlags.RightSide);

            MergePlusStatements(plusStatements);
            return plusStatements;
        }

        private void IntegrateTheOptimizedRequests(Dictionary<int, List<Tuple<IReference, DebugRequestFlags>>> optimizedDebugRequests)
        {
            foreach (KeyValuePair<int, List<Tuple<IReference, DebugRequestFlags>>> optimizedDebugRequest in optimizedDebugRequests)
            {
                foreach (Tuple<IReference, DebugRequestFlags> actualValue in optimizedDebugRequest.Value)
                {
                    Tuple<IDebugValue, RId2> debugValueToAttachTo;
                    // If the key has no recorded debug value, none of its references are attached
                    // or mapped, so later requests for them fall back to their own UId.
                    if (m_DebugValueMap.TryGetValue(optimizedDebugRequest.Key, out debugValueToAttachTo))
                    {
                        AttachDebugValue(actualValue.Item1, actualValue.Item2, debugValueToAttachTo.Item1);

                        // A reference UId listed under several keys ends up mapped to the last key
                        // processed.
                        m_MapOfOptimizedUIdToSourceUId[actualValue.Item1.UId] = optimizedDebugRequest.Key;
                    }
                }
            }
        }

        private void AttachDebugValue(IReference reference, DebugRequestFlags debugRequest, IDebugValue debugValue)
        {
            // The operand must be an IOperand, otherwise the cast throws; the monitoring rid is
            // derived from its type rather than taken from the stored entry.
            AttachToThisDebugValue(debugValue, CompileUnit.RefID, reference.UId, debugRequest, GetMonitoringRid(((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IOperand)reference.Operand).Type));
        }
    }
}
