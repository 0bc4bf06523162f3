/*
 * Checks standard operands that are wired to parameters of fail-safe library block calls.
 * Fail-safe local variables, call nodes and nodes without an ident are never checked. For each of
 * the node's wirings into such a call, DP_DP_ID gets a data-type comparison and standard outputs
 * are flagged as not allowed. The first wiring to a DP_DP_ID, LADDR or TIMEOUT parameter, to a
 * standard parameter, or from a fail-safe ident ends the whole scan.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Analyzers;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Plain;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Handles wirings to the send block (F_SEND_DP).
    /// </summary>
    internal class CheckFComDpWiring : ISemanticRule
    {
        private const string SendRcvDpId = "DP_DP_ID";
        private const string SendRcvDpLaddr = "LADDR";

        /// <summary>
        /// TIMEOUT is only used to end the wiring scan; it gets no data-type check of its own.
        /// </summary>
        private const string Timeout = "TIMEOUT";

        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;

        /// <summary>
        /// Each call replaces the result list and context, so an instance checks one node at a
        /// time.
        /// </summary>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null)
            {
                throw new System.ArgumentException("context.CurrentNode must not be null!");
            }

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            //If node is null or it isn't a termination node of the FB/FC itself, ignore it and proceed
            if (!context.CurrentNode.HasIdent || context.CurrentNode.IsCall ||
                (context.CurrentNode.Ident.IsAnyKindContaining(IdentKind.LocalVariable) &&
                    context.CurrentNode.Ident.IsFailSafe))
            {
                return m_Result;
            }

            // 89, 90, 600, 91for laddr and ID
            CheckIfWiringToStandardNodeIsAllowed();

            return m_Result;
        }

        private void CheckIfWiringToStandardNodeIsAllowed()
        {
            var node = m_Context.CurrentNode;
            // The analyzer supplies every parameter the current node is wired to, together with
            // the target call node.
            var wirings = m_Context.Analyzer.GetWirings(node);
            if (wirings.Count <= 0)
            {
                return;
            }
            foreach (var outnode in wirings)
            {
                SemanticCallInfo callInfo;
                if (outnode.CallNode != null && IsCommBlockNode(outnode.CallNode))
                {
                    // A comm block call without call info is skipped, and the loop moves on to the
                    // next wiring.
                    if (!m_Context.Analyzer.CallInfos.TryGetValue(outnode.CallNode, out callInfo))
                    {
                        continue;
                    }
                    if (outnode.Name == SendRcvDpId ||
                        outnode.Name == SendRcvDpLaddr ||
                        outnode.Name == Timeout)
                    {
                        // This return ends the scan of all remaining wirings, not just this one;
                        // for LADDR and TIMEOUT no message is added at all.
                        CheckDataTypeOfDpDpIdWiring(outnode, node);
                        return;
                    }

                    //check if message contains callnodes with failsafediagdata or stderr outputs
                    foreach (string standardPram in callInfo.StandardParameters)
                    {
                        // A wiring to a standard parameter of the block also ends the whole scan.
                        if (outnode.Name == standardPram)
                        {
                            return;
                        }
                    }
                    // ignore error 89 and 90 for fail safe tag at input parameter REQ
                    if (node.Ident.IsFailSafe)
                    {
                        // A fail-safe ident cannot change from one wiring to the next, so for such
                        // a node no wiring is reported.
                        return;
                    }
                    // Add message to section error
                    if (outnode.Section == Section.Output)
                    {
                        // Only output parameters are reported; standard inputs wired from this
                        // node pass silently.
                        var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                                m_Context.Section,
                                                MessageClass.Error,
                                                FeedbackMessage.STD_OUTPUT_NOT_ALLOWED,
                                                m_Context.CurrentFBlock,
                                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                                outnode.Name);
                        m_Result.Add(feedback);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if data type of input and  output parameter of <see cref="FBlockExtensions.IFLibraryBlock"/> (<see cref="CheckFComBlocks.SendRcvDpId"/>) are equal.
        /// </summary>
        /// <param name="wiringInfo"><see cref="WiringInfo"/></param>
        /// <param name="node"><see cref="IFNode"/></param>
        private void CheckDataTypeOfDpDpIdWiring(WiringInfo wiringInfo, IFNode node)
        {
            if (wiringInfo.Name != SendRcvDpId)
            {
                return;
            }

            // DP_DP_ID is the only parameter compared here; the message gives the node's type
            // first and the parameter's type second.
            if (wiringInfo.DataType != node.DestType)
            {
                var feedback = FeedbackEntryFactory.CreateFeedbackEntry(
                                                m_Context.Section,
                                                MessageClass.Error,
                                                FeedbackMessage.WRONG_DATA_TYPE,
                                                m_Context.CurrentFBlock,
                                                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                                node.DestType,
                                                wiringInfo.DataType);
                m_Result.Add(feedback);
            }
        }

        private bool IsCommBlockNode(IFNode node)
        {
            var callNode = node as IFLibraryCallNode;
            // True only for library call nodes whose called block is in the fail-safe group; other
            // nodes and calls without a library block give false.
            if (callNode != null && callNode.CalledLibBlock != null && callNode.CalledLibBlock.FBlockExtension.Group == FBlockExtensions.BlockGroup.FailSafe)
            {
                return true;
            }

            return false;
        }
    }
}
