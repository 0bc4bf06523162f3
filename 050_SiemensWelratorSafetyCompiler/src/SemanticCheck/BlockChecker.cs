/*
 * Checks one block by running its block rules and then, in PostCheck, walking the content returned
 * by GetKopFupContent. For each network it runs the network checker. For each node it lets the
 * analyzer scan the node, runs the instruction checker and scans the node again afterwards. All
 * shared state travels in the context: the current network and node, jump infos, network infos and
 * MaxPathNumber. The post-block checker runs once after the last network, when the jump table and
 * the block's highest path number are complete.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal class BlockChecker : BaseChecker, ISemanticChecker
    {
        private readonly ISemanticChecker m_NetworkChecker;
        private readonly ISemanticChecker m_InstructionChecker;
        private readonly ISemanticChecker m_PostBlockChecker;

        internal BlockChecker(IFCpu cpu, ISemanticRuleFactory ruleFactory, ISemanticCheckerFactory semanticCheckerFactory)
        {
            SetRules(ruleFactory.GetBlockSemanticRules(cpu));
            m_NetworkChecker = semanticCheckerFactory.CreateNetworkChecker();
            m_InstructionChecker = semanticCheckerFactory.CreateInstructionChecker(cpu);
            m_PostBlockChecker = semanticCheckerFactory.CreatePostBlockChecker(cpu);
        }

        protected override void PreCheck(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException("context.CurrentFBlock must not be null.");
            }

            context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
        }

        protected override void PostCheck(ISemanticContext context)
        {
            // Feedback from the networks, nodes and post-block rules is added to the same
            // SumResult, so the caller receives one list for the whole block.
            SumResult.AddRange(CheckChildren(context));
        }

        private IEnumerable<IFeedbackEntry> CheckChildren(ISemanticContext context)
        {
            List<IFeedbackEntry> result = new List<IFeedbackEntry>();

            IPlainSourceBlockContent blockContent = context.GetKopFupContent();

            // A block without such content yields no child feedback, and the post-block checker is
            // not run for it either.
            if (blockContent == null)
            {
                return result;
            }

            // Analyzer and context state belongs to one block; clearing it here keeps jump
            // targets, initialised nodes and the path maximum of a previously checked block out of
            // this one.
            context.Analyzer.InitializedNodes.Clear();
            context.Analyzer.IsBeforeFirstJump = true;
            context.Analyzer.IsBeforeFirstReturn = true;
            context.Analyzer.GetJumpInfos().Clear();
            context.NetworkInfos.Clear();
            context.UsedRcvInputParameters.Clear();
            context.MaxPathNumber = 0;

            foreach (IFNet net in blockContent.Nets)
            {
                context.CurrentNetwork = net;

                // Only labelled networks update the jump table, and this happens before the
                // network checker runs, so the table already holds this network's label when the
                // network rules see it.
                if (context.CurrentNetwork.StartsWithLabel)
                {
                    UpdateJumpInfo(context);
                }

                result.AddRange(m_NetworkChecker.Check(context));

                foreach (IFNode node in net.FNodes)
                {
                    // The network and instruction checkers set the section type to Network in
                    // their PreCheck, so it is put back to Runtimegroup before each node is
                    // scanned.
                    context.SemanticContextSectionType = SemanticContextSectionType.Runtimegroup;
                    context.CurrentNode = node;
                    context.Analyzer.ScanCurrentInstructionNode(node);
                    result.AddRange(m_InstructionChecker.Check(context));
                    context.Analyzer.ScanCurrentInstructionNodeAfterCheck(node);

                    // Keeps the highest path number over all nodes of the block;
                    // LocalDataSizeCalculator later adds 8 bytes per unit of this MaxPathNumber.
                    // Example: nodes with path numbers 1, 3 and 2 leave 3.
                    if (node.PathNumber > context.MaxPathNumber)
                    {
                        context.MaxPathNumber = (uint)node.PathNumber;
                    }
                }
            }

            result.AddRange(m_PostBlockChecker.Check(context));

            return result;
        }

        private void UpdateJumpInfo(ISemanticContext context)
        {
            // Resolves jumps recorded earlier in the block that target this network: each
            // non-label entry whose TargetLabel equals this network's label gets this network's
            // display number.
            foreach (SemanticJumpInfo jumpInfo in context.Analyzer.GetJumpInfos())
            {
                if (!jumpInfo.IsLabel &&
                    jumpInfo.TargetLabel == context.CurrentNetwork.Label.VariableName)
                {
                    jumpInfo.NetworkDisplayNumberOfTargetLabel = context.CurrentNetworksDisplayNumber;
                }
            }

            // record the label of this network so that later jumps can resolve it
            SemanticJumpInfo fallthrough = new SemanticJumpInfo(GateType.LabelPeabDestination, -1, context.CurrentNetwork.Label.VariableName, context.CurrentNetworksDisplayNumber);
            context.Analyzer.GetJumpInfos().Add(fallthrough);
        }
    }
}
