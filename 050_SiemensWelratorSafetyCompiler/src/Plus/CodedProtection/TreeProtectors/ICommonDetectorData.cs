using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Data shared among different protection and related tree visitors.
    /// This data will be modified during the walk through the declaration of the associated block.
    /// </summary>
    internal interface ICommonDetectorData
    {
        /// <summary>
        /// The block of the current coded tree item.
        /// </summary>
        IInstructionBlock CurrentBlock { get; set; }

        /// <summary>
        /// Indicates whether we are currently inside a call instruction.
        /// </summary>
        bool IsInsideCallInstruction { get; set; }

        /// <summary>
        /// Resets all data which depend on the context. 
        /// </summary>
        void ResetCurrents();
    }
}
