namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess
{
    /// <summary>
    /// Correspondence of CFQ_SafeAccessLib_System class
    /// </summary>
    internal enum DirectionType
    {
        /// <summary>
        /// Input and Input_P are distinct values, so code that treats them differently must test
        /// each one.
        /// </summary>
        Input,
        Input_P,
        Output
    }
}
