namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    using Entities;
    using Factories;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using IFMakeBlFactory = global::Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories.IFMakeBlFactory;

    /// <summary>
    /// Builds a call instruction for the code block that the node calls, looked up in the coded
    /// tree of the system block.
    /// </summary>
    internal abstract class CallNodeInstructionsMapperBase : NodeInstructionsMapperBase
    {
        private readonly ICodedTree m_CodedTree;

        /// <summary>
        /// Initializes a new instance of the <see cref="CallNodeInstructionsMapperBase"/> class.
        /// </summary>
        /// <param name="fNode">The <see cref="IFNode" /> or <see cref="INode"/> to generate .</param>
        /// <param name="fMakeBlFactory">The <see cref="IFMakeBlFactory"/> .</param>
        /// <param name="fCodedSystemBlock">The <see cref="IInstructionBlock"/> where the instructions are containded</param>
        /// <param name="failsafeLibraryService">The FailsafeLibraryService</param>
        /// <param name="contactInformations">The <see cref="IContactInformations"/> .</param>
        protected CallNodeInstructionsMapperBase(IFNode fNode, IFMakeBlFactory fMakeBlFactory, IInstructionBlock fCodedSystemBlock, IFailsafeLibraryService failsafeLibraryService, IContactInformations contactInformations) : base(fNode, fMakeBlFactory, fCodedSystemBlock, failsafeLibraryService, contactInformations)
        {
            // The coded tree is read once here, so fCodedSystemBlock must not be null.
            this.m_CodedTree = fCodedSystemBlock.CodedTree;
        }

        protected override IMacroInstruction CreateInstructionForNode()
        {
            return GetFCallInstruction();
        }

        private IGenericInstruction GetFCallInstruction()
        {
            // The instruction block of the called block is looked up in the coded tree taken at
            // construction.
            return this.FMakeBlFactory.InstructionsMakeFactory.CreateCallMacroInstruction(this.FNode, this.m_CodedTree.GetInstructionBlock(GetCodedCalledBlock()), this.FCodedSystemBlock);
        }

        private IFFunctionBlock GetCodedCalledBlock()
        {
            // This chain expects the called code block to have a plain-block extension whose coded
            // block is a function block. Each step relies on the one before it being present.
            return FNode.Connections.Callable.CalledCodeBlock.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFFunctionBlock>();
        }
    }
}
