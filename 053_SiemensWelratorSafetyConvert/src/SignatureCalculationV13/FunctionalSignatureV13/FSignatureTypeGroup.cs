namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13
{
    /// <summary>
    /// Defines the group of signature part types to calculate.
    /// </summary>
    enum FSignatureTypeGroup
    {
        /// <summary>
        /// This group adds the part types like operator etc, so all parts to calulate f signatures
        /// </summary>
        FunctionalSignature = 1,
        /// <summary>
        /// This group adds only the diagnosis operator part sig calulcation
        /// </summary>
        SystemSignature = 2,
        /// <summary>
        /// This group only calulates a functional signature on crc 64, by no modification on IXRORIO + / POU etc
        /// </summary>
        FunctionalSignature64 = 3,
    }
}
