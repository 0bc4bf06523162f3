namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature
{
    /// <summary>
    /// Defines the constant values used to calculate the protection signature
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// These values enter the protection signature, so changing any of them changes every
        /// signature calculated with them.
        /// </summary>
        public const int SigStart = 96181;
        /// <summary>
        /// A factor of one leaves the signature as it is.
        /// </summary>
        public const int NoChange = 1;
        public const int SigBasicBlock = 3;
        public const int SigClusterOpen = 50023;
        public const int SigClusterClosed = 26053;
        public const int SigSimplePropagation = 19991;
    }
}
