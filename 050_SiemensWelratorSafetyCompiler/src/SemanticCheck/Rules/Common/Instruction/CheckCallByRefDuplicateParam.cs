/*
 * Flags a node whose identifier is wired to a call that also receives the same identifier on
 * another parameter. Check builds a fresh result list. CheckCallByRefDuplicateParam then walks the
 * analyzer's wirings for the node and looks up each call's SemanticCallInfo. It compares
 * identifiers on the call's InOut connections, and on its Inputs and Outputs as well when the
 * called block is an FB. A match yields one Error entry. Calls missing from the analyzer's
 * CallInfos are not compared.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    [RuleSupport(HintCategory.OfflineOnlySoft, typeof(ISemanticRule))]
    internal class CheckCallByRefDuplicateParam : ISemanticRule
    {
        /// <summary>
        /// Entries of the current Check call, replaced on each call.
        /// </summary>
        private List<IFeedbackEntry> m_Result;
        /// <summary>
        /// Context of the current call, used by CheckCallByRefDuplicate to reach the analyzer.
        /// </summary>
        private ISemanticContext m_Context;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNode == null) throw new System.ArgumentException("context.CurrentNode must not be null!");

            m_Result = new List<IFeedbackEntry>();
            m_Context = context;

            // An operand passed by reference to a call twice (the only message of this kind the feedback names).
            IFNode node = context.CurrentNode;
            // HasIdent is tested first because the duplicate search compares node.Ident with the
            // identifiers of other connections.
            if (node.HasIdent && CheckCallByRefDuplicate(node))
            {
                m_Result.Add(FeedbackEntryFactory.CreateFeedbackEntry(
                    m_Context.Section,
                    Automation.CommonServices.MessageClass.Error,
                    FeedbackMessage.ErrUdtParamCallByRefDuplicate,
                    m_Context.CurrentFBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node)));
            }
            return m_Result;
        }

        private bool CheckCallByRefDuplicate(IFNode node)
        {
            IList<WiringInfo> wirings = m_Context.Analyzer.GetWirings(node);

            if (wirings.Count > 0)
            {
                foreach (WiringInfo wiringInfo in wirings)
                {
                    SemanticCallInfo callInfo = null;
                    IFNode callNode = wiringInfo.CallNode;
                    // TryGetValue leaves callInfo null when the analyzer has no entry for this
                    // call node.
                    m_Context.Analyzer.CallInfos.TryGetValue(callNode, out callInfo);


                    if (callInfo == null)
                    {
                        // Returning here ends the search for the whole node, so later wirings are
                        // not examined.
                        return false;
                    }

                    if (callInfo.CalledBlock.BlockType == BlockClass.DB)
                    {
                        // For a DB-typed callee the node must itself be one of the call's InOuts.
                        // If it is wired elsewhere, the result is false without comparing
                        // identifiers.
                        if (callNode.Connections.InOuts.Contains(node) == false)
                        {
                            return false;
                        } 
                    }


                    foreach (IFNode ionode in callNode.Connections.InOuts)
                    {
                        // Reference inequality skips the node itself, and Ident.Equals compares
                        // identifiers. For example, the same variable wired to two InOut pins of
                        // one call returns true.
                        if (ionode != node && ionode.HasIdent && ionode.Ident.Equals(node.Ident))
                        {
                            return true;
                        }
                    }

                    // FB calls also count repeats among their Inputs and Outputs, so a variable on
                    // an InOut and an Input of the same FB call is a duplicate.
                    if (callInfo.CalledBlock.BlockType == BlockClass.FB)
                    {
                        foreach (IFNode inputnode in callNode.Connections.Inputs)
                        {
                            if (inputnode != node && inputnode.HasIdent && inputnode.Ident.Equals(node.Ident))
                            {
                                return true;
                            }
                        }
                        foreach (IFNode outputnode in callNode.Connections.Outputs)
                        {
                            if (outputnode != node && outputnode.HasIdent && outputnode.Ident.Equals(node.Ident))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
