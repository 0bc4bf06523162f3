namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// Factory to create instances of <see cref="IFingerprintAlgorithm"/>
    /// </summary>
    internal static class FingerprintAlgorithmFactory
    {
        /// <summary>
        /// Creates a new instance using the default algorithm.
        /// </summary>
        public static IFingerprintAlgorithm CreateDefaultAlgorithmInstance()
        {
            // Every call returns a new, independent algorithm, so each sink hashes on its own.
            return new CryptoDetails(null);
        }
    }
}
