namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Factories;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using IFMakeBlFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories.IFMakeBlFactory;

    /// <summary>
    /// Adds nothing to CallNodeInstructionsMapperBase. A library call is built exactly like any
    /// other call of a coded block.
    /// </summary>
    internal sealed class LibraryCallNodeInstructionsMapper : CallNodeInstructionsMapperBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LibraryCallNodeInstructionsMapper" /> class.
        /// </summary>
        /// <param name="fNode">The <see cref="IFNode" /> or <see cref="INode"/> to generate .</param>
        /// <param name="fMakeBlFactory">The <see cref="IFMakeBlFactory"/> .</param>
        /// <param name="fCodedSystemBlock">The <see cref="IInstructionBlock"/> c.</param>
        /// <param name="failsafeLibraryService">The FailsafeLibraryService</param>
        /// <param name="contactInformations">The <see cref="IContactInformations"/> .</param>
        public LibraryCallNodeInstructionsMapper(IFNode fNode, IFMakeBlFactory fMakeBlFactory, IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) : base(fNode, fMakeBlFactory, fCodedSystemBlock, failsafeLibraryService, contactInformations)
        {
        }
    }
}
