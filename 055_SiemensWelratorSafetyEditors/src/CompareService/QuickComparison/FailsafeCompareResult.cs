namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison
{
    using Interface;

    /// <summary>
    /// Carries one compare element's output; each element fills only the property it is responsible
    /// for and leaves the other at its default.
    /// </summary>
    public class FailsafeCompareResult
    {
        /// <summary>
        /// Return result of the general compare (consistency and signatures) of fail-safe CPUs.
        /// See method GetGeneralComparisonResult.
        /// </summary>
        public FailsafeGeneralLeafComparisonResult ConsistencyResult { get; set; }

        /// <summary>
        /// Return result of the compare of the protection properties (Password) of fail-safe CPUs.
        /// See method GetPasswordComparisonResult.
        /// </summary>
        public FailsafeProtectionLeafComparisonResult PasswordResult { get; set; }
    }
}
