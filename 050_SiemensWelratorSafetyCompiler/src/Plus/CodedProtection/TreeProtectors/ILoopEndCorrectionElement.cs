namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Component that corrects a branch leading to a loop termination.
    /// </summary>
    internal interface ILoopEndCorrectionElement
    {
        /// <summary>
        /// Corrects a branch leading to a loop termination.
        /// </summary>
        /// <param name="data">The correction element data.</param>
        void Correct(LoopEndData data);
    }
}
