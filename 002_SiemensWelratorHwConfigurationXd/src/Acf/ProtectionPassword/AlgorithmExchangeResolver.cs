/*
 * Classifies a firmware change into an algorithm exchange state for protection passwords.
 * GetAlgorithmVersion maps one firmware version onto one of three algorithm generations using two
 * fixed reference versions. GetAlgorithmExchangeState maps both versions of an exchange this way
 * and compares the two generations. The class holds no mutable state, so one instance can serve
 * repeated calls.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword
{
    internal class AlgorithmExchangeResolver : IAlgorithmExchangeResolver
    {
        private readonly FwVersion.CompareResults Lesser = FwVersion.CompareResults.Less;
        private readonly FwVersion.CompareResults Greater = FwVersion.CompareResults.Greater;
        private readonly FwVersion.CompareResults Equal = FwVersion.CompareResults.Equal;

        private readonly string m_RefVersion = "V2.0";
        private readonly string m_CurrentRefVersion = "V2.9";

        internal AlgorithmExchangeResolver()
        { /*Empty Constructor*/ }

        /// <summary>
        /// The sign of the difference between the two generations' numeric enum values picks the
        /// result, so it depends on the declared order of AlgorithmVersion. Example: V1.8 to V2.5
        /// goes from Version1 to Version2 and gives Upgrade. V2.5 to V3.0 reaches Version2Enhanced
        /// and gives FasterUpgrade. V3.0 to V2.5 gives Downgrade, and V2.1 to V2.4 gives NoChange.
        /// </summary>
        AlgorithmExchangeState IAlgorithmExchangeResolver.GetAlgorithmExchangeState(string prevVersion, string currentVersion, params string[] upgradableVersions)
        {
            var previousFwVersion = new FwVersion(prevVersion);
            var currentFwVersion = new FwVersion(currentVersion);
            var previousAlgorithmVersion = GetAlgorithmVersion(previousFwVersion);
            var currentAlgorithmVersion = GetAlgorithmVersion(currentFwVersion);
            var diffAlgorithmVersion = (int)currentAlgorithmVersion - (int)previousAlgorithmVersion;
            if (diffAlgorithmVersion <= -1)
            {
                return AlgorithmExchangeState.Downgrade;
            }
            else if (diffAlgorithmVersion >= 1)
            {
                return currentAlgorithmVersion == AlgorithmVersion.Version2Enhanced ? AlgorithmExchangeState.FasterUpgrade : AlgorithmExchangeState.Upgrade;
            }
            return AlgorithmExchangeState.NoChange;
        }

        /// <summary>
        /// Versions below V2.0 give Version1, and versions from V2.0 up to but not including V2.9
        /// give Version2. Every other comparison result, including V2.9 itself and anything later,
        /// falls through to Version2Enhanced.
        /// </summary>
        private AlgorithmVersion GetAlgorithmVersion(FwVersion fwVersion)
        {
            if (fwVersion.CompareTo(m_RefVersion) == Lesser)
            {
                return AlgorithmVersion.Version1;
            }
            else if (fwVersion.CompareTo(m_RefVersion) == Greater || fwVersion.CompareTo(m_RefVersion) == Equal)
            {
                if (fwVersion.CompareTo(m_CurrentRefVersion) == Lesser)
                {
                    return AlgorithmVersion.Version2;
                }
            }
            return AlgorithmVersion.Version2Enhanced;
        }
    }
}
