using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// This class is responsible to write the CodedTree back into the project tree.
    /// </summary>
    internal class BlockWriterProcessor : IBlockProcessor
    {
        /// <summary>
        /// The <see cref="ICodeGenerator"/> is involved to support generation of timestamps and log outputs
        /// </summary>
        private readonly ICodeGenerator m_CodeGenerator;

        /// <summary>
        /// The <see cref="IBlockWriterProcessorLogicSupport"/> is intended to decouple this class from the safety program
        /// and therefore specific to the selected safety. It provides access to some functionalities like prepared for
        /// funciones delegates or hashtables.
        /// </summary>
        private readonly IBlockWriterProcessorLogicSupport m_BlockWriterProcessorLogicSupport;

        /// <summary>
        /// Creates a new instance exposed as <see cref="BlockWriterProcessor"/>
        /// </summary>
        /// <param name="codeGenerator">An instance of <see cref="ICodeGenerator"/></param>
        /// <param name="blockWriterProcessorLogicSupport">An instance of <see cref="IBlockWriterProcessorLogicSupport"/></param>
        /// <exception cref="ArgumentNullException">If arge is null</exception>
        public BlockWriterProcessor(ICodeGenerator codeGenerator, IBlockWriterProcessorLogicSupport blockWriterProcessorLogicSupport)
        {
            if (codeGenerator == null)
            {
                throw new ArgumentNullException("codeGenerator");
            }
            if (blockWriterProcessorLogicSupport == null)
            {
                throw new ArgumentNullException("blockWriterProcessorLogicSupport");
            }

            m_CodeGenerator = codeGenerator;
            m_BlockWriterProcessorLogicSupport = blockWriterProcessorLogicSupport;
        }

        /// <summary>
        /// Implements <see cref="IBlockProcessor"/>
        /// </summary>
        /// <param name="macroMachineData"><see cref="IBlockProcessor"/></param>
        /// <param name="instructionBlock"><see cref="IBlockProcessor"/></param>
        public virtual void Process(IMacroMachineData macroMachineData, IInstructionBlock instructionBlock)
        {
            // The cast yields null for a block that is not an IFCodeBlock, and the next line then
            // throws; callers must only pass failsafe code blocks.
            IFCodeBlock fcBlock = instructionBlock.Block as IFCodeBlock;

            // The signature is cleared first so a failure while writing or deleting leaves the
            // block unsigned rather than carrying the signature of code it no longer holds.
            fcBlock.CompileSignature = 0ul;

            if (instructionBlock.NeedsCodeDeletion)
            {
                m_CodeGenerator.DeleteCode(fcBlock);
            }
            else
            {
                m_CodeGenerator.WriteFailsafeBlock(fcBlock, m_BlockWriterProcessorLogicSupport.MacroMachineDataTreatmentFunction(macroMachineData));
                // The new signature is set only after the write returned, so it always matches
                // code that was actually written.
                fcBlock.CompileSignature = instructionBlock.CompileSignature;
            }

            // The failsafe resolver spans all blocks, so it contains some blocks that this tree is not familiar with
            instructionBlock.CodedTree.BlockReferenceResolver.Invalidate(fcBlock);
        }
    }
}
