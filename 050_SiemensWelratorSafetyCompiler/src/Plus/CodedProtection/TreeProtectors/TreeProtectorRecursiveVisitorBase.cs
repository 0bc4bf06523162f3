/*
 * Base for tree protectors built on the recursive boolean instruction visitor: Protect rejects a
 * null block and hands the block to ProtectInitialBlock, which each subclass implements to start
 * its own visit of that block.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal abstract class TreeProtectorRecursiveVisitorBase<TIn> : InstructionVisitorRecursiveBoolBase<TIn>, ITreeProtector
    {
        protected TreeProtectorRecursiveVisitorBase()
        {
        }

        public void Protect(IInstructionBlock instructionBlock)
        {
            if (instructionBlock == null)
            {
                throw new ArgumentNullException(nameof(instructionBlock));
            }

            ProtectInitialBlock(instructionBlock);
        }

        /// <summary>
        /// Protects the initial block. Protection traversal will be stopped after first block.
        /// </summary>
        /// <param name="instructionBlock">The instruction block.</param>
        protected abstract void ProtectInitialBlock(IInstructionBlock instructionBlock);
        
        /// <summary>
        /// Defaults to blocks that need generation only; a subclass overrides this to have the
        /// executer pass it every block.
        /// </summary>
        public virtual TreeFilterMode FilterMode
        {
            get
            {
                return TreeFilterMode.OnlyGenerationNeededBlocks;
            }
        }
    }
}
