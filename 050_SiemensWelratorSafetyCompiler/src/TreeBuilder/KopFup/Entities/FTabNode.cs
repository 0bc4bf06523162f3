/*
 * Connects a TAB box: the node built from the classic node's first son becomes the single input,
 * and each other son is traced down to the TAB_OPERAND that belongs to this box, whose node is
 * added as an output. Tracing reads the input connections already recorded on the sons. It passes
 * straight through TAB_INPUT nodes and otherwise searches their inputs depth-first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Factories.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class FTabNode : FNoContactNoCallClassicNodeBase
    {
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.TAB);

        public FTabNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable,
            IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver,
            IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FTabNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver,
            kopFupBlFactory)
        {
        }

        protected override void ResolveInternal()
        {
            IFNode input = GetFNodeFromNet(ClassicNode.FirstSon);
            ConnectionsEdit.AddInput(input);
            IterateSons(son =>
            {
                // Reference comparison; only the one son already used as input is skipped.
                if (son != input)
                    ConnectionsEdit.AddOutput(DoOneOutputSon(son));
            });
        }

        private IFNode DoOneOutputSon(IFNode son)
        {
            if (son.GateType == GateType.TAB_INPUT)
            {
                // A TAB_INPUT must forward exactly one input, else resolving stops with an
                // exception; this also holds for TAB_INPUT nodes met deeper in the search.
                if (son.Connections.Inputs.Count() != 1)
                    throw new InvalidOperationException("son.Connections.Inputs.Count() != 1");
                return DoOneOutputSon(son.Connections.Inputs.ElementAt(0));
            }

            // A matching operand either has no ident, like this box, or has an ident equal to this
            // box's Ident; the first match in input order is taken.
            IFNode fNode = son.Connections.Inputs.Where(t => t.GateType == GateType.TAB_OPERAND).FirstOrDefault(t => t.HasIdent == HasIdent && (!t.HasIdent || t.Ident.Equals(Ident)));
            // Without a direct match, each input is searched recursively; a later non-null result
            // overwrites an earlier one, so the last match wins, and null comes back when none is
            // found.
            if(fNode == null)
                foreach (IFNode node in son.Connections.Inputs)
                {
                    IFNode output = DoOneOutputSon(node);
                    if (output != null)
                        fNode = output;
                }
            return fNode;
        }

        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));
            return visitor.Visit(this, data);
        }
    }
}
