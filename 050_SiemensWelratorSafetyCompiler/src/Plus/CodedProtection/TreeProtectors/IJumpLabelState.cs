using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// The state of the JumpLabelCorrectionVisitor.
    /// </summary>
    internal interface IJumpLabelState
    {
        /// <summary>
        /// Exactly one current instruction block, the one containing the labels.
        /// </summary>
        IInstructionBlock CurrentBlock { get; set; }

        /// <summary>
        /// Unique correction label instantiation based on the label value information.
        /// </summary>
        /// <param name="labelValue">The value to label one correction label at least.</param>
        void CreateCorrectionLabel(ILabelValue labelValue);

        /// <summary>
        /// The current correction label.
        /// </summary>
        string CurrentCorrectionLabel { get; }
    }
}
