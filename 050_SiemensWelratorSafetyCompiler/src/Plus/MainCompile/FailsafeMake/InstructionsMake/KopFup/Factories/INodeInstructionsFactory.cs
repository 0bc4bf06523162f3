using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Factories
{
    /// <summary>
    /// Provides node instruction mapping and value mapping functionality.
    /// </summary>
    internal interface INodeInstructionsFactory
    {
        /// <summary>
        /// Creates the node instructions value mapper.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="fInstruction">The coded instruction.</param>
        /// <param name="valueBuilder">The value building manager.</param>
        /// <returns></returns>
        INodeInstructionParameterMapper CreateNodeInstructionsValueMapper(
            IFNode fNode,
            IMacroInstruction fInstruction,
            IValueBuilder valueBuilder);

        /// <summary>
        /// Creates the node instructions mapper.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="fCodedSystemBlock">The f coded system block.</param>
        /// <returns></returns>
        INodeInstructionsMapper CreateNodeInstructionsMapper(
            IFNode fNode,
            IInstructionBlock fCodedSystemBlock);
    }
}
