namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using ValueHandling;

    /// <summary>
    /// Handles a node that is itself both the single input and the single output of its
    /// instruction.
    /// </summary>
    internal class SimpleNodeInstructionParameterMapper : NodeInstructionParameterMapperBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleNodeInstructionParameterMapper" /> class.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="fInstruction">The f instruction.</param>
        /// <param name="valueBuilder">The value builder.</param>
        /// <param name="contactInformations">The contact informations.</param>
        public SimpleNodeInstructionParameterMapper(IFNode fNode, IMacroInstruction fInstruction, IValueBuilder valueBuilder, IContactInformations contactInformations) : base(fNode, fInstruction, valueBuilder, contactInformations)
        {
        }

        /// <summary>
        /// Maps the internal.
        /// </summary>
        protected override void MapInternal()
        {
            // The input is wired first. MapAnySingleOutput throws unless the instruction has
            // exactly one output-like parameter.
            MapInput(FNode);
            MapAnySingleOutput(FNode);
        }
    }
}
