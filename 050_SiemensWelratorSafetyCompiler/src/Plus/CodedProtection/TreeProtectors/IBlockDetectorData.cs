using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// A collection of data that is used while walking through the declaration of a block.
    /// This data will be modified during the walk through the declaration.
    /// </summary>
    internal interface IBlockDetectorData : ICommonDetectorData
    {
        /// <summary>
        /// The basic block of the current coded tree item.
        /// </summary>
        IBasicBlock CurrentBasicBlock { get; set; }

        /// <summary>
        /// Produces a unique id for the next basic block in the current instruction block.
        /// </summary>
        string GetNextIdForCurrentBlock();

        /// <summary>
        /// Collects a label for later correction.
        /// </summary>
        /// <param name="labelName">The unique Ss-Label of a label.</param>
        /// <param name="label">The label macro (tracer) to be collected.</param>
        void AddLabel(string labelName, ITracerCheckMacroInstruction label);

        /// <summary>
        /// Retrieves a label macro (tracer) from a unique Ss-label for a label.
        /// </summary>
        /// <param name="labelName">The unique Ss-label of a label.</param>
        /// <param name="label">The label macro (tracer) to be returned.</param>
        bool TryGetLableFromName(string labelName, out ITracerCheckMacroInstruction label);
    }
}
