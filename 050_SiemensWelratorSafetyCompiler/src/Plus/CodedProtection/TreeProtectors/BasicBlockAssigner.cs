/*
 * Splits the macros of an instruction block into basic blocks and marks the boundaries with
 * sections. ProtectInitialBlock runs first: it makes sure the block is not empty, creates and
 * registers the init basic block, makes the first plain basic block current and inserts a
 * block-level start section at index 0. HandleMacro then runs for each macro during traversal.
 * Jumps, returns and labels close the current basic block with a finish section, start a new block
 * derived from it and open that block with an init section. FinishBlock appends a block-level
 * finish section and registers the finish basic block.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class BasicBlockAssigner : IBasicBlockHandler
    {
        private readonly IInstructionFactory m_InstructionFactory;
        private readonly IBasicBlockAdministration m_BasicBlockAdministration;
        private readonly ICodedTreeFactory m_CodedTreeFactory;
        private readonly IJumpLabelMacroDetector m_JumpLabelDetector;

        /// <summary>
        /// blockDetectorData is checked for null but not stored, because the data object is passed
        /// in with every call instead.
        /// </summary>
        public BasicBlockAssigner(IInstructionFactory instructionFactory, IBlockDetectorData blockDetectorData, IBasicBlockAdministration basicBlockAdministration, ICodedTreeFactory codedTreeFactory, IJumpLabelMacroDetector jumpLabelDetector)
        {
            if (instructionFactory == null)
            {
                throw new ArgumentNullException("instructionFactory");
            }

            if (blockDetectorData == null)
            {
                throw new ArgumentNullException("blockDetectorData");
            }

            if (basicBlockAdministration == null)
            {
                throw new ArgumentNullException("basicBlockAdministration");
            }

            if (codedTreeFactory == null)
            {
                throw new ArgumentNullException("codedTreeFactory");
            }

            if (jumpLabelDetector == null)
            {
                throw new ArgumentNullException("jumpLabelDetector");
            }

            this.m_InstructionFactory = instructionFactory;
            this.m_BasicBlockAdministration = basicBlockAdministration;
            this.m_CodedTreeFactory = codedTreeFactory;
            this.m_JumpLabelDetector = jumpLabelDetector;
        }

        public void HandleMacro(IBlockDetectorData data, IMacroInstruction macro)
        {
            // A jump or return belongs to the basic block it ends: it keeps the old block, and the
            // new block starts after it.
            if (this.m_JumpLabelDetector.IsJumpOrReturn(macro))
            {
                this.InsertBasicBlockFinishSectionBefore(data.CurrentBasicBlock, macro);
                macro.SetBasicBlock(data.CurrentBasicBlock);
                // The new block is derived from the current one and named with the next id from
                // the data, for example "BB_3_" followed by the block name.
                data.CurrentBasicBlock = this.m_CodedTreeFactory.CreateBasicBlock(data.CurrentBasicBlock, data.GetNextIdForCurrentBlock());
                this.CreateTracerId(data, data.CurrentBasicBlock);
                this.InsertBasicBlockInitSectionAfter(data.CurrentBasicBlock, macro);
            }
            else if (this.m_JumpLabelDetector.IsLabel(macro))
            {
                // A label starts a basic block, so it is assigned to the new block after the old
                // one is finished. This is why SetBasicBlock comes after the new block is created
                // here, but before it in the jump branch.
                this.InsertBasicBlockFinishSectionBefore(data.CurrentBasicBlock, macro);
                data.CurrentBasicBlock = this.m_CodedTreeFactory.CreateBasicBlock(data.CurrentBasicBlock, data.GetNextIdForCurrentBlock());
                this.CreateTracerId(data, data.CurrentBasicBlock);
                macro.SetBasicBlock(data.CurrentBasicBlock);
                this.InsertBasicBlockInitSectionAfter(data.CurrentBasicBlock, macro);
            }
            else
            {
                // Any other macro simply joins the current basic block.
                macro.SetBasicBlock(data.CurrentBasicBlock);
            }
        }

        public void ProtectInitialBlock(IBlockDetectorData data, IInstructionBlock instructionBlock)
        {
            // An empty instruction block gets a placeholder section, so it holds at least one
            // section before the boundary sections are added.
            if (!instructionBlock.Any())
            {
                var section = this.m_InstructionFactory.CreateInstructionSection(instructionBlock, TreeSectionNames.EmptyBlock);
                instructionBlock.Add(section);
            }

            // The init block has no parent block and takes the next id, which is the first id when
            // the block is fresh, for example "BB_0_" followed by the block name.
            var initBasicBlock = this.m_CodedTreeFactory.CreateBasicBlock(data.GetNextIdForCurrentBlock());

            this.m_BasicBlockAdministration.RegisterInitBasicBlock(instructionBlock, initBasicBlock);

            // When IsFob is set, the init block also serves as the first plain block. Otherwise a
            // second block is derived from the init block and takes the following id.
            var plainBasicBlock = this.CreatePlainStart(data, instructionBlock, initBasicBlock);

            data.CurrentBasicBlock = plainBasicBlock;

            // Inserted at index 0, so this section comes before everything else, including the
            // placeholder section.
            this.AddBasicBlockPlainStartSectionOnBlockLevel(instructionBlock, plainBasicBlock);
            // Only the plain start block gets tracer ids here; when the plain block is a separate
            // block, the init block gets none.
            this.CreateTracerId(data, plainBasicBlock);
        }

        public void FinishBlock(IBlockDetectorData data, IInstructionBlock instructionBlock)
        {
            // data.CurrentBasicBlock is the block left current after the last jump, return or
            // label, or the plain start block if there was none.
            this.AddBasicBlockPlainFinishSectionOnBlockLevel(instructionBlock, data.CurrentBasicBlock);
            this.CreateAndRegisterFinishAndJumpBasicBlocks(instructionBlock, data);
        }

        /// <summary>
        /// Draws two consecutive ids from the counter of data.CurrentBlock, not from the owner of
        /// the basic block. For example, the first call sets tracer 0 and virtual 1, and the next
        /// call sets 2 and 3.
        /// </summary>
        private void CreateTracerId(IBlockDetectorData data, IBasicBlock basicBlock)
        {
            basicBlock.TracerState.TracerId = this.m_BasicBlockAdministration.GetNewBasicBlockId(data.CurrentBlock);
            basicBlock.TracerState.VirtualTracerId = this.m_BasicBlockAdministration.GetNewBasicBlockId(data.CurrentBlock);
        }

        private void CreateAndRegisterFinishAndJumpBasicBlocks(IInstructionBlock instructionBlock, IBlockDetectorData data)
        {
            IBasicBlock finish;

            // When IsFob is set, the last plain block doubles as the finish block; otherwise a new
            // block is derived from it. Registering the same instruction block twice throws.
            if (instructionBlock.IsFob)
            {
                finish = data.CurrentBasicBlock;
            }
            else
            {
                finish = this.m_CodedTreeFactory.CreateBasicBlock(data.CurrentBasicBlock, data.GetNextIdForCurrentBlock());
            }

            this.m_BasicBlockAdministration.RegisterFinishBasicBlock(instructionBlock, finish);
        }

        private IBasicBlock CreatePlainStart(IBlockDetectorData data, IInstructionBlock instructionBlock, IBasicBlock init)
        {
            if (instructionBlock.IsFob)
            {
                return init;
            }

            return this.m_CodedTreeFactory.CreateBasicBlock(init, data.GetNextIdForCurrentBlock());
        }

        private void AddBasicBlockPlainStartSectionOnBlockLevel(IInstructionBlock instructionBlock, IBasicBlock firstPlainRelatedBasicBlock)
        {
            var init = this.m_InstructionFactory.CreateInstructionSection(instructionBlock, TreeSectionNames.BasicBlockInitBlockLevel);
            init.SetBasicBlock(firstPlainRelatedBasicBlock);
            instructionBlock.Insert(0, init);
        }

        private void AddBasicBlockPlainFinishSectionOnBlockLevel(IInstructionBlock instructionBlock, IBasicBlock lastPlainRelatedBasicBlock)
        {
            var finish = this.m_InstructionFactory.CreateInstructionSection(instructionBlock, TreeSectionNames.BasicBlockFinishBlockLevel);
            finish.SetBasicBlock(lastPlainRelatedBasicBlock);
            instructionBlock.Add(finish);
        }

        /// <summary>
        /// The init section goes directly after the macro within the macro's parent, so it opens
        /// the new basic block.
        /// </summary>
        private void InsertBasicBlockInitSectionAfter(IBasicBlock basicBlockToSet, IMacroInstruction macro)
        {
            var section = this.m_InstructionFactory.CreateInstructionSection(macro.Parent, TreeSectionNames.BasicBlockInit);
            section.SetBasicBlock(basicBlockToSet);
            macro.Parent.Insert(InsertionPosition.AfterCurrent, macro, section);
        }

        /// <summary>
        /// The finish section goes directly before the macro, so it closes the old basic block
        /// before the boundary.
        /// </summary>
        private void InsertBasicBlockFinishSectionBefore(IBasicBlock basicBlockToSet, IMacroInstruction macro)
        {
            var section = this.m_InstructionFactory.CreateInstructionSection(macro.Parent, TreeSectionNames.BasicBlockFinish);
            section.SetBasicBlock(basicBlockToSet);
            macro.Parent.Insert(InsertionPosition.BeforeCurrent, macro, section);
        }
    }
}
