namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature
{
    /// <summary>
    /// Liste von Signaturarten, die für den Baumaufbau benötigt werden.
    /// </summary>
    internal enum FSignatureTypeGroup
    {
        /// <summary>
        /// required for functional signature
        /// </summary>
        FunctionalSignature,
        /// <summary>
        /// required for system signature
        /// </summary>
        SystemSignature,
        /// <summary>
        /// Required for enhanced functional signature (64bit)
        /// </summary>
        FunctionalSignature64,
        /// <summary>
        /// required for knowhow protected blocks
        /// </summary>
        CompileSignature
    }
}
