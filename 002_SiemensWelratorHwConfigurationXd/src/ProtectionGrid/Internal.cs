namespace Siemens.Welrator.HwConfiguration.Constants
{
    /// <summary>
    /// Constants the hardware configuration keeps to itself.
    /// </summary>
    internal static class Internal
    {
        /// <summary>
        /// The versions of the algorithm that makes a password's digest (the CPU's
        /// "ActivePasswordDigestAlgorithmVerion").
        /// </summary>
        internal static class PasswordDigestVersion
        {
            /// <summary>The first algorithm; used where the CPU names none.</summary>
            internal const uint PDG_ALGORITHM1 = 1;
        }
    }
}
