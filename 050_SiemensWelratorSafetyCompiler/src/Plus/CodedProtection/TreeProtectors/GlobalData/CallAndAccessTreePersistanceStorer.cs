using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Stores a generated GlobalAndCallTree in the Code Tree to the proper location in the IInstructionBlock for later retrieval.
    /// </summary>
    class CallAndAccessTreePersistanceStorer :  ITreeProtector
    {
        /// <summary>
        /// Reads the group that generation put into the tree for this block; the block must already
        /// be in GlobalAndCallTree.
        /// </summary>
        public void Protect(IInstructionBlock instructionBlock)
        {
            var codedTree = instructionBlock.CodedTree;

            Store(codedTree.GlobalAndCallTree.GetGroupForInstructionBlock(instructionBlock), instructionBlock);
        }

        /// <summary>
        /// Only regenerated blocks are stored; the loader reads saved records back for the others
        /// in later builds.
        /// </summary>
        public TreeFilterMode FilterMode => TreeFilterMode.OnlyGenerationNeededBlocks;

        private void Store(IBlockContextGroup blockContextGroup, IInstructionBlock instructionBlock)
        {
            // A new storage object is filled and then stored, so the saved record is replaced, not
            // patched.
            var globalAndCallTreeStorage = instructionBlock.GlobalTreeStorage.GlobalAndCallTreeStorage.CreateNew();
            globalAndCallTreeStorage.BlockContextGroup = blockContextGroup;
            instructionBlock.GlobalTreeStorage.GlobalAndCallTreeStorage.Store(globalAndCallTreeStorage);
        }
    }
}
