/*
 * Connects a TAB_OPERAND box: its parent's node becomes the routable output, and the nearest
 * TAB_INPUT ancestor carrying the same Ident becomes its single input. FTabNode's output search
 * looks for TAB_OPERAND nodes among the inputs of the nodes it traces, so it relies on these
 * connections.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Factories.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class FTabOperandNode : FNoContactNoCallClassicNodeBase
    {
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.TAB_OPERAND);

        public FTabOperandNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable,
            IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver,
            IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FTabOperandNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver,
            kopFupBlFactory)
        {
        }

        protected override void ResolveInternal()
        {
            ForceParentToRoutableOutput();
            // The ancestor found is a classic node, so it is mapped to its node in the net before
            // being added.
            ConnectionsEdit.AddInput(GetFNodeFromNet(SearchInputTab(ClassicNode.Parent)));
        }

        private void ForceParentToRoutableOutput()
        {
            // The parent's node is looked up in the net and set, not added, as the routable
            // output.
            ConnectionsEdit.SetRoutableOutput(FNet.GetFNode(ClassicNode.Parent));
        }

        private IClassicNode SearchInputTab(IClassicNode node)
        {
            // The search starts at the parent, not at this node, and climbs one level per call;
            // Idents are compared with == as defined for their type.
            if (node.GateType == GateType.TAB_INPUT && ClassicNode.Ident == node.Ident)
                return node;
            return SearchInputTab(node.Parent);
        }

        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));
            return visitor.Visit(this, data);
        }
    }
}
