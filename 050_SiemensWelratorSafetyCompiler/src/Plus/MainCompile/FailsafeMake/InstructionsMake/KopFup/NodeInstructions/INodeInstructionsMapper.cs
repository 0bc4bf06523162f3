using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions
{
    /// <summary>
    /// This class mapps the instructions parameters to nodes from plain tree.
    /// </summary>
    internal interface INodeInstructionsMapper
    {
        /// <summary>
        /// Mapps the node.
        /// </summary>
        /// <returns></returns>
        IDictionary<IMacroInstruction, IFNode> MapNode();
    }
}
