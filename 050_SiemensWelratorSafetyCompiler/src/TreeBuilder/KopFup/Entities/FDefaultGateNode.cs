/*
 * Represents ordinary logic gates of a function block diagram network that are neither contacts
 * nor calls. Examples are connectors, conversions, AND/OR/XOR, set/reset assignments, triggers,
 * edges and transfers, each with its negated form. Resolution attaches the classic parent as the
 * routable output and each classic son as an input. That input list also decides whether an AND is
 * reported as EN_ENO. Contacts attached to this gate take the gate's source type when they are
 * input contacts and its destination type otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Common.FOM.TypeData.Extensions;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    /// <summary>
    /// Represents the default gate in a fup program. This includes all the default gates,
    /// like AND, NOT, the EN_ENO and all of their negations.
    /// </summary>
    internal class FDefaultGateNode : FNoContactNoCallClassicNodeBase
    {
        /// <summary>
        /// The gate types this node accepts; EN_ENO is absent because it is only derived in
        /// GetGateType.
        /// </summary>
        public static readonly IEnumerable<GateType> SupportedGateTypes = CreateReadOnlyGateTypes(GateType.TestConnector,
            GateType.ConnectorInput, GateType.Connector, GateType.NegatedConnector, GateType.Conversion,
            GateType.NegatedConversion, GateType.And, GateType.NegatedAnd, GateType.AssignSet, GateType.NegatedAssignSet,
            GateType.AssignReset, GateType.NegatedAssignReset, GateType.RSTrigReset, GateType.RSTrigSet, GateType.NegatedRsTrigReset,
            GateType.NegatedRsTrigSet, GateType.SRTrigReset, GateType.SRTrigSet, GateType.NegatedSrTrigReset, GateType.NegatedSrTrigSet,
            GateType.AssignLogicalOperation, GateType.NegatedAssignLogicalOperation, GateType.RisingEdge, GateType.FallingEdge,
            GateType.NegatedRisingEdge, GateType.NegatedFallingEdge, GateType.Merge, GateType.Transfer, GateType.NegatedTransfer,
            GateType.TransferContainer, GateType.NegatedTransferContainer, GateType.Or, GateType.NegatedOr, GateType.Xor, GateType.NegatedXor, GateType.Nop,
            GateType.OutputValve, GateType.NegatedOutputValve, GateType.InputOutput);

        public FDefaultGateNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable, IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver, IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FDefaultNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver, kopFupBlFactory)
        {
        }

        protected override GateType GetGateType()
        {
            // For example, an AND with exactly one input is reported as EN_ENO, while an AND with
            // two inputs stays And.
            return IsAndWithSingleInput() ? GateType.EN_ENO : ClassicNode.GateType;
        }

        protected override void ResolveInternal()
        {
            // The parent connection is recorded before the sons, so the output side exists when
            // the inputs are added.
            AddParentToRoutableOutput();

            // Every son is added as an input in the order IterateSons yields them.
            IterateSons(t => ConnectionsEdit.AddInput(t));
        }

        protected override TypeClass FindOperandTypeForContactNodeInternal(IFNode fNode)
        {
            // An input contact feeds this gate, so it takes the gate's source type; any other
            // contact receives the result and takes the destination type.
            if (fNode.IsInputContact)
            {
                return SrcType;
            }
            return DestType;
        }

        #region Helper
        private bool IsAndWithSingleInput()
        {
            // Counts the inputs already stored in ConnectionsEdit, which ResolveInternal fills
            // from the sons, so the result follows the current connection state.
            return ClassicNode.GateType == GateType.And && ConnectionsEdit.Inputs.Count() == 1;
        }
        #endregion Helper

        /// <summary>
        /// Double dispatch to the visitor overload for FDefaultGateNode; a null visitor throws
        /// ArgumentNullException.
        /// </summary>
        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this, data);
        }
    }
}
