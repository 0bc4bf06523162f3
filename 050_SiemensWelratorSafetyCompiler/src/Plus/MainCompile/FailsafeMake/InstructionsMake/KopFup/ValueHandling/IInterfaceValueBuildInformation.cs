using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling
{
    /// <summary>
    /// Holds the node, instruction and parameter needed to build an interface value.
    /// </summary>
    internal interface IInterfaceValueBuildInformation
    {
        /// <summary>
        /// Gets the f node.
        /// </summary>
        IFNode FNode { get; }

        /// <summary>
        /// Gets the instruction.
        /// </summary>
        IMacroInstruction Instruction { get; }

        /// <summary>
        /// Gets the interface parameter.
        /// </summary>
        IInterfaceParameter Parameter { get; }
    }
}
