namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
    /// <summary>
    /// Lists of fingerprints that are invalidated together.
    /// </summary>
    public static class FingerprintLists
    {
        /// <summary>
        /// The fingerprints of a program's runtime artifacts: the runtime fingerprint and the two of a classic binary
        /// (RuntimeEx, STEP7Binary), which a change of the binary alone invalidates.
        /// </summary>
        public static FingerprintId[] AllProgramRuntimeFingerprints => new[]
        {
            FingerprintId.Runtime,
            new FingerprintId("RuntimeEx"),
            new FingerprintId("STEP7Binary"),
        };
    }
}
