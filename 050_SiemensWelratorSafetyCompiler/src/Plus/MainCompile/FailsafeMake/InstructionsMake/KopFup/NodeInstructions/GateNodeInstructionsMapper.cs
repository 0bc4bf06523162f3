namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Factories;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using IFMakeBlFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories.IFMakeBlFactory;

    /// <summary>
    /// Node Instructions Mapper for a VKN Gate or Box
    /// </summary>
    internal sealed class GateNodeInstructionsMapper : NodeInstructionsMapperBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GateNodeInstructionsMapper" /> class.
        /// </summary>
        /// <param name="fNode">The <see cref="IFNode" /> or <see cref="INode"/> to generate .</param>
        /// <param name="fMakeBlFactory">The <see cref="IFMakeBlFactory"/> .</param>
        /// <param name="fCodedSystemBlock">The <see cref="IInstructionBlock"/> .</param>
        /// <param name="failsafeLibraryService">The Failsafe library service</param>
        /// <param name="contactInformations">The <see cref="IContactInformations"/> .</param>
        public GateNodeInstructionsMapper(IFNode fNode, IFMakeBlFactory fMakeBlFactory, IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) : base(fNode, fMakeBlFactory, fCodedSystemBlock, failsafeLibraryService, contactInformations)
        {
        }

        protected override IMacroInstruction CreateInstructionForNode()
        {
            // The true flag is passed unchanged to CreateMacroInstruction. Its meaning is decided
            // there.
            return this.CreateMacroInstruction(this.FNode, true);
        }
    }
}
