namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    /// <summary>
    /// Result of comparing stored and current algorithm versions.
    /// </summary>
    internal enum AlgorithmExchangeState
    {
        NoChange = 0,
        Upgrade = 1,
        Downgrade = 2,
        FasterUpgrade = 3,
        /// <summary>The versions differ, but the stored digests stay valid for the new one.</summary>
        Compatible = 4
    }

    /// <summary>
    /// Reset discards stored passwords, Compatible keeps them.
    /// </summary>
    internal enum CompatibilityMode
    {
        Reset = 0,
        Compatible = 1
    }

    /// <summary>
    /// Numeric values start at 1 and may be stored, so they must not be renumbered.
    /// </summary>
    enum ProtectionLevel : int
    {
        NoProtection = 1,
        ReadAccess = 2,
        HmiAccess = 3,
        NoAccess = 4,
        NoProtectionWithFailsafe = 5,
    }
}
