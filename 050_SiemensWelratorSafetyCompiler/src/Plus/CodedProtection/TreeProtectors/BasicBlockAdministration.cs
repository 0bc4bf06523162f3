/*
 * Keeps the per-instruction-block bookkeeping for basic blocks. Each instruction block gets one
 * init basic block and one finish basic block, each jump macro gets one correction basic block
 * that is created on first request, and each instruction block gets a running counter that hands
 * out consecutive ids. Init and finish blocks must be registered before they are read back,
 * because the getters index the dictionaries directly: asking for an unregistered instruction
 * block throws KeyNotFoundException. Correction blocks are built through the coded tree factory
 * and then reused for the same jump.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class BasicBlockAdministration : IBasicBlockAdministration
    {
        public BasicBlockAdministration(ICodedTreeFactory codedTreeFactory)
        {
            if (codedTreeFactory == null)
            {
                throw new ArgumentNullException("codedTreeFactory");
            }

            this.m_CodedTreeFactory = codedTreeFactory;
        }

        /// <summary>
        /// Holds one inner dictionary per enum value, all created up front, so Register and the
        /// getters can index by type without checking that the type is present.
        /// </summary>
        private readonly Dictionary<BasicBlockType, Dictionary<IInstructionBlock, IBasicBlock>> m_BasicBlocksDictionary = CreateBasicBlocksDictionary();
        private readonly Dictionary<IMacroInstruction, IBasicBlock> m_CorrectionBlocksDictionary = new Dictionary<IMacroInstruction, IBasicBlock>();
        /// <summary>
        /// Stores the last id handed out for each instruction block; a missing entry means no id
        /// has been issued yet.
        /// </summary>
        private readonly Dictionary<IInstructionBlock, long> m_BasicBlockIdsDictionary = new Dictionary<IInstructionBlock, long>();
        private readonly ICodedTreeFactory m_CodedTreeFactory;

        private static Dictionary<BasicBlockType, Dictionary<IInstructionBlock, IBasicBlock>> CreateBasicBlocksDictionary()
        {
            Dictionary<BasicBlockType, Dictionary<IInstructionBlock, IBasicBlock>> basicBlocksDictionary = new Dictionary<BasicBlockType, Dictionary<IInstructionBlock, IBasicBlock>>();

            // Enum.GetValues yields every member, so a member added to the enum gets its own inner
            // dictionary without further changes.
            foreach (BasicBlockType basicBlockType in Enum.GetValues(typeof(BasicBlockType)).Cast<BasicBlockType>())
            {
                basicBlocksDictionary.Add(basicBlockType, new Dictionary<IInstructionBlock, IBasicBlock>());
            }

            return basicBlocksDictionary;
        }

        public IBasicBlock GetInitBasicBlock(IInstructionBlock instructionBlock)
        {
            return this.m_BasicBlocksDictionary[BasicBlockType.Init][instructionBlock];
        }

        public IBasicBlock GetFinishBasicBlock(IInstructionBlock instructionBlock)
        {
            return this.m_BasicBlocksDictionary[BasicBlockType.Finish][instructionBlock];
        }

        /// <summary>
        /// The first call for a jump builds a correction block from the basic block already
        /// assigned to that jump and caches it; later calls for the same jump return that same
        /// instance.
        /// </summary>
        public IBasicBlock GetJumpCorrectionBasicBlock(IMacroInstruction jumpInstruction)
        {
            IBasicBlock correctionBasicBlock;

            if (!this.m_CorrectionBlocksDictionary.TryGetValue(jumpInstruction, out correctionBasicBlock))
            {
                correctionBasicBlock = this.m_CodedTreeFactory.CreateCorrectionBasicBlock(jumpInstruction.GetBasicBlock<IBasicBlock>(), "correction");
                this.m_CorrectionBlocksDictionary[jumpInstruction] = correctionBasicBlock;
            }

            return correctionBasicBlock;
        }

        public void RegisterInitBasicBlock(IInstructionBlock instructionBlock, IBasicBlock basicBlock)
        {
            this.Register(BasicBlockType.Init, instructionBlock, basicBlock);
        }

        private enum BasicBlockType
        {
            Init,
            Finish
        }

        public void RegisterFinishBasicBlock(IInstructionBlock instructionBlock, IBasicBlock basicBlock)
        {
            this.Register(BasicBlockType.Finish, instructionBlock, basicBlock);
        }

        /// <summary>
        /// Returns 0 on the first call for an instruction block and the previous value plus one
        /// after that, so three calls give 0, 1 and 2; each instruction block has its own counter.
        /// </summary>
        public long GetNewBasicBlockId(IInstructionBlock instructionBlock)
        {
            long id;

            if (!this.m_BasicBlockIdsDictionary.TryGetValue(instructionBlock, out id))
            {
                id = 0;
            }
            else
            {
                id++;
            }

            this.m_BasicBlockIdsDictionary[instructionBlock] = id;
            return id;
        }

        private void Register(BasicBlockType type, IInstructionBlock instructionBlock, IBasicBlock basicBlock)
        {
            if (basicBlock == null)
            {
                throw new ArgumentNullException("basicBlock");
            }

            if (instructionBlock == null)
            {
                throw new ArgumentNullException("instructionBlock");
            }

            // Dictionary.Add throws ArgumentException if the instruction block is already present
            // for this type, so each block can be registered only once per type.
            this.m_BasicBlocksDictionary[type].Add(instructionBlock, basicBlock);
        }
    }
}
