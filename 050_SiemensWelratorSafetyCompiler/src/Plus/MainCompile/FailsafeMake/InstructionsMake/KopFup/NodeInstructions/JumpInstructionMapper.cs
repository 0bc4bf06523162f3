/*
 * Specialises the gate mapper for jump nodes, keeping its order of steps but changing how inputs
 * and the operand are filled. Only wired inputs are mapped. A JUMPIF node's operand becomes a
 * label value for the block-end label name passed in, built with the given factory, while every
 * other gate type builds the operand from the node.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;

using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    class JumpInstructionMapper : GateNodeInstructionParameterMapper
    {
        private readonly string m_BlockEndLabelName;
        private readonly IInterfaceValueFactory m_InterfaceValueFactory;

        public JumpInstructionMapper(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder,
            IContactInformations contactInformations, ICollection<GateType> gateTypesUnconnectedRoutableOutputAllowed, string blockEndLabelName, IInterfaceValueFactory interfaceValueFactory)
            : base(fNode, fInstruction, valueBuilder, contactInformations, gateTypesUnconnectedRoutableOutputAllowed)
        {
            this.m_BlockEndLabelName = blockEndLabelName;
            this.m_InterfaceValueFactory = interfaceValueFactory;
        }

        protected override void MapInputs()
        {
            // Inputs that IsWiredInput rejects are skipped and get no MapInput call.
            var inputsWithWire = this.FNode.Connections.Inputs.Where(IsWiredInput);
            foreach (var inputNode in inputsWithWire)
            {
                this.MapInput(inputNode);
            }
        }

        protected override void MapOperand()
        {
            if (this.FNode.GateType == GateType.JUMPIF)
            {
                // The same block-end label name is passed for both label arguments.
                var value = m_InterfaceValueFactory.CreateInterfaceValueForLabel(this.m_BlockEndLabelName, this.m_BlockEndLabelName);
                this.GetNextItfParamter(InterfaceSection.Operand).Value = value;
            }
            else
            {
                // Unlike the base version, this path does not first check for a Name ident, so the
                // operand is always built.
                var buildInformation = this.ValueBuilder.CreateNewBuildInformations(this.FNode, this.GetNextItfParamter(InterfaceSection.Operand), this.Instruction);
                this.ValueBuilder.SetValueFromNodeInParamaterAsOperand(buildInformation, this.Instruction.CodedTree);
            }
        }

        public static bool IsWiredInput(IFNode fNode)
        {
            // Any node that is not an OPERAND counts as wired, while an OPERAND counts only when
            // it has an ident; for example, an OPERAND without an ident is left out.
            return fNode.GateType != GateType.OPERAND || fNode.HasIdent;
        }
    }
}
