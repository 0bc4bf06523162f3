/*
 * Binds each connected input, in-out and output node to the instruction parameter that matches the
 * node's coded data member, instead of the next free parameter of a section. All three overrides
 * go through MapNode, so every node, outputs included, is written in the input direction.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using ValueHandling;

    internal class SendRcvInstructionMapper : CallInstructionParameterMapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendRcvInstructionMapper" /> class.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="fInstruction">The f instruction.</param>
        /// <param name="valueBuilder">The value builder.</param>
        /// <param name="contactInformations">The contact informations.</param>
        public SendRcvInstructionMapper(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder, IContactInformations contactInformations) : base(fNode, fInstruction, valueBuilder, contactInformations)
        {
        }

        /// <summary>
        /// A node is bound only if it has a coded representation and TryGetCodedDataMembers gives
        /// it a member. Otherwise it is skipped and claims no parameter.
        /// </summary>
        private void MapNode(IFNode node)
        {
            Interface.CompileInterface.ICompileInterfaceMember codedDataMember;
            if (this.ContactInformations.HasCodedRepresantion(node) && this.ContactInformations.TryGetCodedDataMembers(node, out codedDataMember))
            {
                var buildInformations = this.ValueBuilder.CreateNewBuildInformations(node, this.GetNextItfParameter(codedDataMember), this.Instruction);
                ValueBuilder.SetValueFromNodeInParamaterAsInput(buildInformations, this.Instruction.CodedTree);
            }
        }

        protected override void MapInputs()
        {
            foreach (var input in FNode.Connections.Inputs)
            {
                this.MapNode(input);
            }
        }

        protected override void MapInOuts()
        {
            foreach (var input in FNode.Connections.InOuts)
            {
                this.MapNode(input);
            }
        }

        /// <summary>
        /// Outputs also go through MapNode, so they use SetValueFromNodeInParamaterAsInput and not
        /// the output-direction call the base class uses for outputs.
        /// </summary>
        protected override void MapOutputs()
        {
            foreach (var output in FNode.Connections.Outputs)
            {
                this.MapNode(output);
            }
        }
    }
}
