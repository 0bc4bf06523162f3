namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Factories;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using IFMakeBlFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories.IFMakeBlFactory;


    /// <summary>
    /// Node Instructions Mapper that generates no main instruction
    /// </summary>
    internal sealed class EmptyNodeInstructionsMapper : NodeInstructionsMapperBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyNodeInstructionsMapper" /> class.
        /// </summary>
        /// <param name="fNode">The <see cref="IFNode" /> or <see cref="INode"/> to generate .</param>
        /// <param name="fMakeBlFactory">The <see cref="IFMakeBlFactory"/> .</param>
        /// <param name="fCodedSystemBlock">The <see cref="IInstructionBlock"/> .</param>
        /// <param name="failsafeLibraryService">The Failsafe library service</param>
        /// <param name="contactInformations">The <see cref="IContactInformations"/> .</param>
        public EmptyNodeInstructionsMapper(IFNode fNode, IFMakeBlFactory fMakeBlFactory, IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) : base(fNode, fMakeBlFactory, fCodedSystemBlock, failsafeLibraryService, contactInformations)
        {
        }

        /// <summary>
        /// Gets a value indicating whether [generates main block FUP element].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [generates main block FUP element]; otherwise, <c>false</c>.
        /// </value>
        protected override bool GeneratesMainInstruction => false;
    }
}
