/*
 * A network-level rule that reports at most two errors. One is for the first wired EN input found,
 * and one is for the first ENO output wired where it is not permitted. Check scans
 * CurrentNetwork.FNodes once for each case, and each scan stops at its first hit. The reported
 * names come from a neighbouring node, because contact connectors have no name of their own.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.CodeGeneration;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

    internal class CheckEnEnoNotAllowed : ISemanticRule
    {
        /// <summary>
        /// The set of gate data types allowed a wired ENO is fetched once, when the rule is
        /// constructed, and is only read afterwards.
        /// </summary>
        public CheckEnEnoNotAllowed(IMacroInformationService macroInformationService)
        {
            m_AllowedGatesWithWiredEno = macroInformationService.GetEnoEnabledMacros();
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentNetwork == null)
            {
                throw new ArgumentException("context.CurrentNetwork must not be null!");
            }

            var result = new List<IFeedbackEntry>();

            IFNode wiredEnEno;
            if (IsEnWired(context, out wiredEnEno))
            {
                // The EN message names the output target of the EN source when it has one, and
                // otherwise the source itself.
                result.Add(GenerateEnMessage(context, wiredEnEno, SelectNameForEnPin(wiredEnEno)));
            }

            if (IsUnallowedEnoWired(context, out wiredEnEno))
            {
                // The ENO message node is the routable output target of the offending gate. Its
                // name is taken from that target's first input, which may be the gate itself.
                result.Add(GenerateEnoMessage(context, wiredEnEno, SelectNameForEnoPin(wiredEnEno)));
            }

            return result;
        }

        private IFeedbackEntry GenerateEnMessage(ISemanticContext context, IFNode wiredEnEno, string nodeName)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                context.Section,
                Siemens.Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.EnWiredNotAllowed,
                context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(wiredEnEno),
                new object[] { nodeName });
        }

        private IFeedbackEntry GenerateEnoMessage(ISemanticContext context, IFNode wiredEnEno, string nodeName)
        {
            return FeedbackEntryFactory.CreateFeedbackEntry(
                context.Section,
                Siemens.Automation.CommonServices.MessageClass.Error,
                FeedbackMessage.EnoWiredNotAllowed,
                context.CurrentFBlock,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(wiredEnEno),
                new object[] { nodeName });
        }

        private static string SelectNameForEnoPin(IFNode wiredEnEno)
        {
            return SelectNodeForEnoPin(wiredEnEno).Name;
        }

        private static IFNode SelectNodeForEnoPin(IFNode wiredEnEno)
        {
            // For classic contacts: there is no name for our fake node connector (does not exist in real predefined FBox),
            // we have to select a former operand node
            if (!wiredEnEno.Connections.Inputs.Any())
                return wiredEnEno;

            return wiredEnEno.Connections.Inputs.First();
        }

        private string SelectNameForEnPin(IFNode wiredEnEno)
        {
            return SelectNodeForEnPin(wiredEnEno).Name;
        }

        private IFNode SelectNodeForEnPin(IFNode wiredEnEno)
        {
            // For classic contacts: there is no name for our fake node connector (does not exist in real predefined FBox),
            // we have to select a former operand node
            if (!wiredEnEno.Connections.HasRoutableOutput)
                return wiredEnEno;

            return wiredEnEno.Connections.RoutableOutput;
        }

        private bool IsEnWired(ISemanticContext context, out IFNode wiredEn)
        {
            wiredEn = null;

            // The first input of a node with an enable input is treated as its EN connection, as
            // in AreNodesLinkedViaEnoEn. Inputs.First throws InvalidOperationException if Inputs
            // is empty.
            foreach (var node in context.CurrentNetwork.FNodes)
            {
                if (node.Connections.HasEnableInput)
                {
                    var conn = node.Connections.Inputs.First();

                    // For contacts without ident, there is no legacy restriction!
                    if (conn.IsContact && conn.HasIdent || !conn.IsContact)
                    {
                        wiredEn = conn;
                        break;
                    }
                }
            }

            return wiredEn != null;
        }

        private bool IsUnallowedEnoWired(ISemanticContext context, out IFNode unallowedWiredEno)
        {
            unallowedWiredEno = null;

            foreach (var node in context.CurrentNetwork.FNodes)
            {
                // Two cases are rejected. The first is a gate with EN whose routed output is not
                // on the allowed list. The second is a gate with EN whose output feeds the EN of
                // its target (ENO chained into EN), which is rejected even for allowed gates.
                if (IsUnallowedWiredEnoGate(node) || IsEnoOutputWiredToGateWithEnInput(node))
                {
                    unallowedWiredEno = node.Connections.RoutableOutput;
                    break;
                }
            }

            return unallowedWiredEno != null;
        }

        private bool IsUnallowedWiredEnoGate(IFNode node)
        {
            return node.Connections.HasEnableInput && node.Connections.HasRoutableOutput && !m_AllowedGatesWithWiredEno.Contains(node.GateDataTypeData);
        }

        private bool IsEnoOutputWiredToGateWithEnInput(IFNode node)
        {
            return node.Connections.HasEnableInput && AreNodesLinkedViaEnoEn(node);
        }

        private bool AreNodesLinkedViaEnoEn(IFNode sourceNode)
        {
            // Without a routable output there is no ENO link. If the target has no enable input,
            // there is no EN to compare.
            if (!sourceNode.Connections.HasRoutableOutput)
                return false;

            var targetNode = sourceNode.Connections.RoutableOutput;
            if (!targetNode.Connections.HasEnableInput)
                return false;

            var enConnection = targetNode.Connections.Inputs.First();

            // The nodes are linked only if the source is the target's first input, meaning it
            // drives the target's EN.
            return sourceNode.Equals(enConnection);
        }

        private readonly HashSet<GateDataTypeData> m_AllowedGatesWithWiredEno;
    }
}
