namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Jump element whose signature refers to a target label.
    /// </summary>
    interface IJumpFSignatureCalculationDataProvider : IFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Get label name to jump to for clarity.
        /// </summary>
        string TargetLabelName { get; }

    }
}
