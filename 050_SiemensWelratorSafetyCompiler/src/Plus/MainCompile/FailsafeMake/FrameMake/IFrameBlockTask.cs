using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    /// <summary>
    /// This interface is respondable to generate and update the frame blocks fct and fb.
    /// </summary>
    internal interface IFrameBlockTask : ITaskName
    {
        /// <summary>
        /// Updates the frame blocks.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        IEnumerable<UsedFrameBlock> UpdateFrameBlocks(ICodedTree codedTree);

        /// <summary>
        /// Cleans up when generations are completed.
        /// </summary>
        void CleanUp();
    }
}
