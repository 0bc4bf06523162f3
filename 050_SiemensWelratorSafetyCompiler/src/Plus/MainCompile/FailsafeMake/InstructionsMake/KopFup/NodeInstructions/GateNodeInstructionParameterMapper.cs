/*
 * Maps a gate node onto its instruction in a fixed order: inputs, then the routable output, then
 * outputs, then an operand. Each step goes through the base class and the shared ValueBuilder. The
 * routable output is also mapped for gate types listed in the collection given at construction,
 * even when the base rule alone would not ask for it.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;

using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    class GateNodeInstructionParameterMapper : NodeInstructionParameterMapperBase
    {
        private readonly ICollection<GateType> m_GateTypesUnconnectedRoutableOutputAllowed;

        public GateNodeInstructionParameterMapper(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder, IContactInformations contactInformations, ICollection<GateType> gateTypesUnconnectedRoutableOutputAllowed)
            : base(fNode, fInstruction, valueBuilder, contactInformations)
        {
            this.m_GateTypesUnconnectedRoutableOutputAllowed = gateTypesUnconnectedRoutableOutputAllowed;
        }

        protected override void MapInternal()
        {
            this.MapInputs();
            this.MapRoutableOutput();
            this.MapOutputs();
            this.MapOperand();
        }

        protected override bool NeedsRoutableOutputsMap()
        {
            // If the node's gate type is in the collection, this returns true whatever the base
            // returns; a null collection would throw here.
            return base.NeedsRoutableOutputsMap() || this.m_GateTypesUnconnectedRoutableOutputAllowed.Contains(this.FNode.GateType);
        }

        protected virtual void MapOperand()
        {
            // The operand is mapped only when the node has an ident whose kinds include Name;
            // otherwise no operand parameter is requested at all.
            if (this.FNode.HasIdent && this.FNode.Ident.IsAnyKindContaining(IdentKind.Name))
            {
                var buildInformation = this.ValueBuilder.CreateNewBuildInformations(this.FNode, this.GetNextItfParamter(InterfaceSection.Operand), this.Instruction);
                this.ValueBuilder.SetValueFromNodeInParamaterAsOperand(buildInformation, this.Instruction.CodedTree);
            }
        }
    }
}
