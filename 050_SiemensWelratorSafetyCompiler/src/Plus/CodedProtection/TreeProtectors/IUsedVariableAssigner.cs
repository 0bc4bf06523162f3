using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// An entity that registers used variables to a block.
    /// </summary>
    /// <typeparam name="TData">
    /// A reference to the collected detector data, which may differ based on the implementation.
    /// </typeparam>
    internal interface IUsedVariableAssigner<in TData> where TData : ICommonDetectorData
    {
        /// <summary>
        /// A flag that determines whether the assigner should ignore incoming instructions.
        /// </summary>
        bool Disabled { get; set; }

        /// <summary>
        /// Assigns all variables used in a given macro instruction to the used-variables list of a basic block.
        /// </summary>
        /// <param name="blockDetectorData">A reference to the collected detector data.</param>
        /// <param name="macroInstruction">The macro instruction to examine.</param>
        void AssignUsedVariables(TData blockDetectorData, IMacroInstruction macroInstruction);

        /// <summary>
        /// Assigns all variables used in a given generic instruction to the used-variables list of a basic block.
        /// </summary>
        /// <param name="blockDetectorData">A reference to the collected detector data.</param>
        /// <param name="genericInstruction">The generic instruction to examine.</param>
        void AssignUsedVariables(TData blockDetectorData, IGenericInstruction genericInstruction);
    }

    /// <summary>
    /// The assigner of the basic block detection, over its block detector data.
    /// </summary>
    internal interface IUsedVariableAssigner : IUsedVariableAssigner<IBlockDetectorData>
    {
    }
}
