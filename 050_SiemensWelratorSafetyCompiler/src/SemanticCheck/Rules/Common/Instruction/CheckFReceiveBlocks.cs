/*
 * Warns about two patterns around calls whose called block has BlockName.fRcvBlocks, seen from an
 * operand node (a non-call node with an identifier). Check resets per-call state and asks the
 * analyzer for the node's wirings. Each wiring with a known section whose call node has call info
 * for a receive block is then checked. An output or return wiring records the operand's variable
 * name in the context's UsedRcvInputParameters. An input wiring whose name is already recorded
 * gives a warning. The first receive wiring of the node also starts a scan of all call infos for
 * DB direct accesses to an output of a receive call's instance DB. Because UsedRcvInputParameters
 * lives in the shared context, the input warning depends on the order in which wirings and nodes
 * are checked.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.DF;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Checks usage of Rcv blocks
    /// </summary>
    internal class CheckFReceiveBlocks : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;
            // Reset on every call so the instance DB scan runs at most once for each node.
            m_IdbAccessChecked = false;
            // Call nodes themselves are skipped; only operands wired to calls are examined.
            if (!context.CurrentNode.IsCall && context.CurrentNode.HasIdent)
            {
                CheckFRcv();
            }
            return m_Result;
        }

        private void CheckFRcv()
        {
            IFNode currentNode = m_Context.CurrentNode;
            // get wiring of current node for possible call of fRcv block
            IList<WiringInfo> wirings = m_Context.Analyzer.GetWirings(currentNode);
            if (wirings.Count > 0)
            {
                foreach (var wiringInfo in wirings)
                {
                    // Each wiring is checked independently, so an operand wired to several receive
                    // calls can add several entries.
                    CheckRcvWiring(wiringInfo);
                }
            }
        }

        private void CheckRcvWiring(WiringInfo wiring)
        {
            if (wiring.Section == Section.Unknown)
            {
                //Do not check calls without wiring (but block is a call, so we could not check its interface).
                return;
            }
            SemanticCallInfo callInfo;
            // Wirings whose call node has no entry in CallInfos are ignored.
            if (m_Context.Analyzer.CallInfos.TryGetValue(wiring.CallNode, out callInfo))
            {
                if (callInfo != null && callInfo.CalledBlock != null && callInfo.CalledBlock.FBlockExtension.BlockName == BlockName.fRcvBlocks)
                {
                    // Runs for every receive wiring, before the one-time instance DB scan.
                    CheckOutParamUsedAlreadyForInput(wiring);
                    // This scans every call info, so it runs only for the first receive wiring
                    // of the node.
                    if (!m_IdbAccessChecked)
                    {
                        m_IdbAccessChecked = true;
                        CheckIdbAccessToOutputsOfPrecedingRcv();
                    }
                }
            }
        }

        private void CheckIdbAccessToOutputsOfPrecedingRcv()
        {
            IFNode currentNode = m_Context.CurrentNode;
            if (currentNode.HasIdent)
            {
                // Only DB direct accesses are scanned; the identifier is then read as
                // IGlobalAccessWrapper for its DbName and MemberName.
                if (currentNode.Ident.IsAnyKindContaining(IdentKind.DBDirect))
                {
                    IGlobalAccessWrapper calledBlockWrapper = currentNode.Ident as IGlobalAccessWrapper;
                    string calledBlockName = calledBlockWrapper.DbName;
                    // Each key is a call node and each value is its call info; every call known to
                    // the analyzer is visited, not only those wired to this node.
                    foreach (var preceedingCallData in m_Context.Analyzer.CallInfos)
                    {
                        SemanticCallInfo semanticCallInfo = preceedingCallData.Value;
                        // Instance DBs are matched by name string, not by object identity.
                        if (semanticCallInfo.IdbOfCalledBlock != null &&
                            semanticCallInfo.IdbOfCalledBlock.Name == calledBlockName)
                        {
                            if (semanticCallInfo.CalledBlock != null && semanticCallInfo.CalledBlock.FBlockExtension.BlockName == BlockName.fRcvBlocks)
                            {
                                // Compares the accessed member name with the output names of the
                                // receive call's block interface; every receive call using the
                                // same instance DB with a matching output adds its own warning.
                                foreach (var output in preceedingCallData.Key.Connections.BlockInterface.Outputs.Children)
                                {
                                    if (output.Name == calledBlockWrapper.MemberName)
                                    {
                                        IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, Siemens.Automation.CommonServices.MessageClass.Warning,
                                                                            FeedbackMessage.FailSafe__GlobalMemberAccess_NaffCall,
                                                                            m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode),
                                                                            currentNode.Ident.VariableName);
                                        m_Result.Add(feedbackEntry);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void CheckOutParamUsedAlreadyForInput(WiringInfo wiring)
        {
            IFNode currentNode = m_Context.CurrentNode;
            // Output and Return wirings only record the name; constants are excluded, so they can
            // never trigger the input warning below.
            if (wiring.Section == Section.Output || wiring.Section == Section.Return)
            {
                if (!currentNode.Ident.IsAnyKindContaining(IdentKind.Constant))
                {
                    m_Context.UsedRcvInputParameters.Add(currentNode.Ident.VariableName);
                }
            }
            // Only names recorded by earlier receive wirings count. Example: variable X wired
            // first to an output of a receive call and later to an input of a receive call gets a
            // warning, but the reverse order gives none.
            if (wiring.Section == Section.Input && m_Context.UsedRcvInputParameters.Contains(currentNode.Ident.VariableName))
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, Siemens.Automation.CommonServices.MessageClass.Warning,
                                                            FeedbackMessage.FailSafe__VariableUsedAlreadyAsOutputOfRcvBlock,
                                                            m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode),
                                                            currentNode.Ident.VariableName);
                m_Result.Add(feedbackEntry);
            }
        }

        /// <summary>
        /// Recreated by each Check call.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
        /// <summary>
        /// Guards CheckIdbAccessToOutputsOfPrecedingRcv so it runs only once per Check call.
        /// </summary>
        private bool m_IdbAccessChecked;
    }
}
