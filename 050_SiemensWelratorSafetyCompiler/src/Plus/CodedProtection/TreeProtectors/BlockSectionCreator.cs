/*
 * Tree protector that places a D-cast section, built against the block's init basic block, into
 * each instruction block it is given. For organisation blocks the section goes directly after the
 * first generic instruction that calls a coded callable; for every other block it goes at the very
 * start. Protect only checks its argument for null and hands over to this placement.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class BlockSectionCreator : ITreeProtector
    {
        private readonly IProtectionInstructionFactory m_InstructionFactory;
        private readonly IBasicBlockAdministration m_BlockAdministration;

        public BlockSectionCreator(IProtectionInstructionFactory instructionFactory, IBasicBlockAdministration blockAdministration)
        {
            if (blockAdministration == null)
            {
                throw new ArgumentNullException(nameof(blockAdministration));
            }

            m_InstructionFactory = instructionFactory;
            m_BlockAdministration = blockAdministration;
        }
        
        public TreeFilterMode FilterMode
        {
            // The executer applies this protector only to blocks whose GenerationNeeded flag is
            // set.
            get { return TreeFilterMode.OnlyGenerationNeededBlocks; }
        }

        public void Protect(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            InsertDInitCastSection(instructionBlock);
        }

        private void InsertDInitCastSection(IInstructionBlock instructionBlock)
        {
            // The section is tied to the init basic block that the block administration returns
            // for this same instruction block, and is named with the DCastSection name.
            var dInitCastSection = m_InstructionFactory.CreateInstructionSection(instructionBlock, Compiler.Interfaces.Trees.Coded.TreeSectionNames.DCastSection, m_BlockAdministration.GetInitBasicBlock(instructionBlock));
            
            if (instructionBlock.Block is IFOrganisationBlock)
            {
                // OBs will be called before init of our DIs. This is not a problem, since at the this time no data is available anyway.
                InsertBehindFirstCall(instructionBlock, dInitCastSection);
            }
            else
            {
                // Index 0 puts the section ahead of every existing instruction in the block.
                instructionBlock.Insert(0, dInitCastSection);    
            }            
        }

        private void InsertBehindFirstCall(IInstructionBlock instructionBlock, IInstructionSection dInitCastSection)
        {
            // First throws InvalidOperationException when no generic instruction calls a coded
            // callable, so an organisation block without such a call fails here.
            var firstCallInstruction = instructionBlock.Instructions.OfType<IGenericInstruction>().First(t => t.IsCall && t.CallParameter.Value.HasCallable && t.CallParameter.Value.Callable.IsCoded);

            var position = 0;
            // Position counts up to and including the matched call, so it ends as the index right
            // after it; e.g. a call at index 2 gives position 3.
            foreach (var instruction in instructionBlock.Instructions)
            {
                position++;
                if (instruction == firstCallInstruction)
                {
                    break;
                }
            }
            
            instructionBlock.Insert(position, dInitCastSection);
        }

    }
}
