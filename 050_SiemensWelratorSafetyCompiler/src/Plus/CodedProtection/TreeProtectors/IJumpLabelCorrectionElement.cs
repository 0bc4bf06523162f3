namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Collects and corrects information from jump and label instructions.
    /// </summary>
    internal interface IJumpLabelCorrectionElement
    {
        /// <summary>
        /// Using a tracer macro (flow closing label, tracer check) that is provided with a preceding "macro"
        /// marker in the code, which represents a virtual and partially dynamic tracer information of the macro,
        /// and by using information from the correction element that states where a certain D-signature (D-address)
        /// was assigned when a jump was executed, the (un)conditional jump corrections are applied before the
        /// flow closing label.
        /// </summary>
        /// <param name="data">The correction element data.</param>
        void Correct(CorrectionElementData data);
    }
}
