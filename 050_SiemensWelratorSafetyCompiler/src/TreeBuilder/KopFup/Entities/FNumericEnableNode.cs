/*
 * Builds the connections of a numeric box that has an enable input, for the gate types in
 * SupportedGateTypes, which is handed to the base constructor. Resolving walks the sons in order
 * with a running index. The first son becomes the enable input. The next one or two become operand
 * inputs, depending on whether the gate type is in the single-operand list, and the rest become
 * outputs. For EN_CHK the source type comes from the first operand after the enable, and the
 * destination type follows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Factories.TreeBuilder.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using GateType = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType;
namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
    class FNumericEnableNode : FNoContactNoCallClassicNodeBase
    {
        // The numeric boxes with an enable input: those of one operand, and those of two. Declared before SupportedGateTypes,
        // whose initializer reads them.
        private static readonly GateType[] SingleInputGateTypes =
        {
            GateType.EN_CHK, GateType.Move, GateType.Neg, GateType.Inv, GateType.Abs, GateType.Sqr, GateType.Sqrt, GateType.Ln,
            GateType.Exp, GateType.Sin, GateType.Cos, GateType.Tan, GateType.Asin, GateType.Acos, GateType.Atan, GateType.Frac,
            GateType.Convert, GateType.Ceil, GateType.Floor, GateType.Round, GateType.Trunc, GateType.Swap
        };

        private static readonly GateType[] DoubleInputGateTypes =
        {
            GateType.Add, GateType.Sub, GateType.Mul, GateType.Div, GateType.Mod, GateType.Expt, GateType.Shl, GateType.Shr,
            GateType.Rl, GateType.Rr
        };

        /// <summary>
        /// Single-operand types come first, then the two-operand ones, wrapped read-only by
        /// CombineGateTypes.
        /// </summary>
        public static readonly IEnumerable<GateType> SupportedGateTypes = CombineGateTypes();
        private const int EnIndex = 0;

        /// <summary>
        /// Position of the next son in SonIteration; it is reset to zero at the start of every
        /// resolve, so a repeated resolve numbers from the enable input again.
        /// </summary>
        private int m_Index;
        private int InputCount
        {
            // Any supported type not in the single-operand list is a two-operand one, so this
            // yields 2 for Add, Shl and the rest.
            get { return SingleInputGateTypes.Contains(GateType) ? 1 : 2; }
        }

        public FNumericEnableNode(IClassicNode classicNode, IFNet fNet, int pathNumber, IFNodeConnectionsEditable fNodeConnectionsEditable,
            IBlCommonFactory blCommonFactory, IUsedFModulesResolver usedFModulesResolver, IUsedFCommunicationResolver usedFCommunicationResolver,
            IKopFupBlFactory kopFupBlFactory)
            : base(classicNode, fNet, FNodeType.FNumericEnableNode, pathNumber, fNodeConnectionsEditable, blCommonFactory, SupportedGateTypes, usedFModulesResolver, usedFCommunicationResolver,
            kopFupBlFactory)
        {

        }

        protected override TypeClass GetDestType()
        {
            // EN_CHK passes its operand through, so its output type is whatever GetSrcType
            // decides.
            if (GateType == GateType.EN_CHK)
                return SrcType;
            return base.GetDestType();
        }

        protected override TypeClass GetSrcType()
        {
            // Inputs hold the enable at position 0, so at most one input means no operand is
            // connected and SrcMax is returned.
            if (GateType == GateType.EN_CHK && Connections.Inputs.Count() <= 1)
                return TypeClass.SrcMax;
            // Position 1 is the first operand after the enable; its DestType is used only when it
            // carries an ident, otherwise SrcMax.
            if (GateType == GateType.EN_CHK && Connections.Inputs.Count() > 1)
                return Connections.Inputs.ElementAt(1).HasIdent ? Connections.Inputs.ElementAt(1).DestType : TypeClass.SrcMax;
            return base.GetSrcType();
        }

        protected override void ResolveInternal()
        {
            m_Index = 0;
            AddParentToRoutableOutput();
            IterateSons(SonIteration);
        }

        protected override TypeClass FindOperandTypeForContactNodeInternal(IFNode fNode)
        {
            // The node's own routable output is typed with the destination type; every other
            // connected node, inputs included, gets the source type.
            return Connections.HasRoutableOutput && Connections.RoutableOutput.Equals(fNode) ? DestType :  SrcType;
        }

        private void SonIteration(IFNode son)
        {
            // Example for Add (InputCount 2): son 0 is marked and added as the enable input, sons
            // 1 and 2 become operand inputs, and son 3 onward become outputs; for Move only son 1
            // is an operand and outputs start at son 2.
            if (m_Index == EnIndex)
            {
                ConnectionsEdit.SetEnableInput();
                ConnectionsEdit.AddInput(son);
            }
            else if (m_Index <= InputCount)
            {
                ConnectionsEdit.AddInput(son);
            }
            else
            {
                ConnectionsEdit.AddOutput(son);
            }

            m_Index++;
        }

        private static IEnumerable<GateType> CombineGateTypes()
        {
            List<GateType> gateTypes = new List<GateType>();
            gateTypes.AddRange(SingleInputGateTypes);
            gateTypes.AddRange(DoubleInputGateTypes);
            return CreateReadOnlyGateTypes(gateTypes.ToArray());
        }


        public override TResult Accept<TData, TResult>(IFNodeVisitor<TData, TResult> visitor, TData data)
        {
            // A null visitor is rejected before Visit picks the overload for this node type.
            if (visitor == null)
                throw new ArgumentNullException(nameof(visitor));
            return visitor.Visit(this, data);
        }
    }
}
