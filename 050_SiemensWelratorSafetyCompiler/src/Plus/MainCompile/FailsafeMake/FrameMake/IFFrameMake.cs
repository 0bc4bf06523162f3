namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    using Interface.Compiler.BlockSupply;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.Trees.Coded;
    using System.Collections.Generic;
    using ICodedTree = global::Siemens.Welrator.Safety.Interface.Trees.Coded.ICodedTree;
    using IFPlainBlock = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.IFPlainBlock;

    /// <summary>
    /// This Interface creates and generates frame blocks and all blocks which are attached to the frame.
    /// It creates the macro instructions for in/out variables attached on frame or idb used by frame building tasks.
    /// </summary>
    internal interface IFFrameMake
    {
        /// <summary>
        /// Generates all frame blocks and all plain blocks which are called and generated in frame blocks.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns>All created frame blocks.</returns>
        IEnumerable<UsedFrameBlock> GenerateBlocks(ICodedTree codedTree);

        /// <summary>
        /// Generates the frame and connects the parameters to IDBs and macro instructions.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        void GenerateFrame(ICodedTree codedTree);

        /// <summary>
        /// Gets the plain library source blocks.
        /// </summary>
        /// <returns>The plain blocks from the library</returns>
        IEnumerable<IFPlainBlock> GetPlainLibrarySourceBlocks();

        /// <summary>
        /// Registers the codedBlock on coded tree to mark that it is used in frame.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <param name="createdFrameBlocks">The created frame blocks within IFFrameMake implementation.</param>
        void RegisterCreatedBlocksOnCodedTree(
            ICodedTree codedTree,
            IEnumerable<UsedFrameBlock> createdFrameBlocks);

        /// <summary>
        /// Generates the end frame.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        void GenerateEndFrame(ICodedTree codedTree);
    }
}
