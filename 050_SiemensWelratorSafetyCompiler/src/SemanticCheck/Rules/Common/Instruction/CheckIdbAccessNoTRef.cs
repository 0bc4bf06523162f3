/*
 * Scans every node of the current network, not only the current node, for fail-safe DB direct
 * accesses. A match is one whose data block is not valid while its DataBlockBase is still an
 * IFBlock. Each such access gives one warning, with the text "DB" plus the block number as its
 * argument. Warnings are collected in a dictionary keyed by the node's cross-reference location,
 * so a location is reported once even if several nodes share it. Nodes without a location are
 * keyed by their hash code. Check returns the dictionary's values as a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Graphs.TypeSystemDeclarationGraph;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    /// <summary>
    /// Checks global data block access with missing trefs.
    /// </summary>
    internal class CheckIdbAccessNoTRef : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // CurrentNode is not used here; the whole network is rescanned on every call.
            m_Context = context;
            IEnumerable<IFNode> nodes = context.CurrentNetwork.FNodes;
            // A fresh dictionary per call, so deduplication applies within one Check only.
            m_Result = new Dictionary<string, IFeedbackEntry>();
            foreach (IFNode node in nodes)
            {
                if (node.HasIdent)
                {
                    if (node.Ident.IsFailSafe && node.Ident.IsAnyKindContaining(IdentKind.DBDirect))
                    {
                        IGlobalAccessWrapper calledBlockWrapper = node.Ident as IGlobalAccessWrapper;
                        // Both tests must hold: the referenced block is invalid yet its
                        // DataBlockBase is an IFBlock.
                        if (!calledBlockWrapper.DataBlockBase.IsValid &&
                             ReferredBlockIsFailsafe(calledBlockWrapper))
                        {
                            string dictionaryKey = CreateDictionaryKey(node);
                            // The first node with a given key wins; later nodes producing the same
                            // key are dropped.
                            if (!m_Result.ContainsKey(dictionaryKey))
                            {
                                m_Result.Add(dictionaryKey, CreateErrorMessage(node, calledBlockWrapper.DataBlockBase.BlockNumber));
                            }
                        }
                    }
                }
            }
            return m_Result.Values.ToList();
        }

        private bool ReferredBlockIsFailsafe(IGlobalAccessWrapper calledBlockWrapper)
        {
            // Fail-safe is decided purely by the type test on DataBlockBase.
            return calledBlockWrapper.DataBlockBase is IFBlock;
        }

        private IFeedbackEntry CreateErrorMessage(IFNode node, int invalidDbNumber)
        {
            var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, Siemens.Automation.CommonServices.MessageClass.Warning,
                                        FeedbackMessage.FailSafe_GlobalIdbAccess,
                                        m_Context.CurrentFBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(node),
                                        node.Ident.VariableName, String.Format("DB{0}", invalidDbNumber));
            return feedbackEntry;
        }

        private string CreateDictionaryKey(IFNode node)
        {
            string dictionaryKey;
            if (node.HasXRefLocation)
            {
                // Example: NetId 3, LineNo 12, UId 40, Name "x" give the key "3_12_40_x"; nodes
                // that share all four parts share one entry.
                dictionaryKey = String.Format("{0}_{1}_{2}_{3}", node.XRefLocation.NetId, node.XRefLocation.LineNo, node.XRefLocation.UId, node.XRefLocation.Name);
            }
            else
            {
                // Without a location, only nodes with equal hash codes share an entry.
                dictionaryKey = String.Format(String.Format("{0}", node.GetHashCode()));
            }
            return dictionaryKey;
        }


        /// <summary>
        /// Keyed by location string; the values form Check's result.
        /// </summary>
        private Dictionary<string, Interface.Feedback.IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;
    }
}
