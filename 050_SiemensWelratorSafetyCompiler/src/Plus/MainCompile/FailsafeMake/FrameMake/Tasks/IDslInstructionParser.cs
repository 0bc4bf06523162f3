using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
    /// <summary>
    /// Simple interface to receive the frame make instruction
    /// </summary>
    internal interface IDslInstructionParser
    {
        /// <summary>
        /// Gets the frame make XML trees.
        /// </summary>
        /// <returns></returns>
        DslInstructionRoot GetFrameMakeXmlTree();

        /// <summary>
        /// Returns one DSL instruction tree per cover, in addition to the single frame tree from
        /// GetFrameMakeXmlTree; the result may be empty.
        /// </summary>
        IEnumerable<DslInstructionRoot> GetCoverMakeXmlTrees();
    }
}
