/*
 * Works out how the password protection algorithm changes when an S71200 CPU's firmware moves
 * between versions. Both versions are sorted into AlgorithmVersion tiers using the thresholds
 * "V4.0" and "V4.5", and the sign of the difference between their integer values picks Downgrade,
 * Upgrade or NoChange. A rise whose target tier is Version2Enhanced is reported as FasterUpgrade
 * instead of Upgrade.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Interfaces.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Exchange
{
    internal class S71200AlgorithmResolver : IAlgorithmExchangeResolver
    {
        private readonly FwVersion.CompareResults Lesser = FwVersion.CompareResults.Lesser;
        private readonly FwVersion.CompareResults Greater = FwVersion.CompareResults.Greater;
        private readonly FwVersion.CompareResults Equal = FwVersion.CompareResults.Equal;
        /// <summary>
        /// Firmware that compares Lesser than this version maps to Version1.
        /// </summary>
        private readonly string m_RefVersion = "V4.0";
        /// <summary>
        /// Firmware at or above this version maps to Version2Enhanced, and anything from "V4.0" up
        /// to but not including it maps to Version2.
        /// </summary>
        private readonly string m_CurrentRefVersion = "V4.5";
        internal S71200AlgorithmResolver()
        {
        }

        AlgorithmExchangeState IAlgorithmExchangeResolver.GetAlgorithmExchangeState(string prevVersion, string currentVersion, params string[] upgradableVersions)
        {
            FwVersion fwVersionPrevious = new FwVersion(prevVersion);
            FwVersion fwVersionCurrent = new FwVersion(currentVersion);

            AlgorithmVersion algVersionPrevious = GetAlgorithmVersion(fwVersionPrevious);
            AlgorithmVersion algVersionCurrent = GetAlgorithmVersion(fwVersionCurrent);

            int compare = (int)algVersionCurrent - (int)algVersionPrevious;

            if (compare <= -1)
                return AlgorithmExchangeState.Downgrade;

            if (compare >= 1)
            {
                // The choice depends only on the target tier. Any rise to firmware "V4.5" or later
                // gives FasterUpgrade, whichever tier it started from.
                if (algVersionCurrent == AlgorithmVersion.Version2Enhanced)
                    return AlgorithmExchangeState.FasterUpgrade;

                return AlgorithmExchangeState.Upgrade;
            }

            return AlgorithmExchangeState.NoChange;
        }

        /// <summary>
        /// Uses the same three-tier split as the PC station resolver, only with this class's two
        /// reference versions.
        /// </summary>
        private AlgorithmVersion GetAlgorithmVersion(FwVersion fwVersion)
        {
            if (fwVersion.CompareTo(m_RefVersion) == Lesser)
                return AlgorithmVersion.Version1;
            if (fwVersion.CompareTo(m_RefVersion) == Greater || fwVersion.CompareTo(m_RefVersion) == Equal)
            {
                if (fwVersion.CompareTo(m_CurrentRefVersion) == Lesser)
                    return AlgorithmVersion.Version2;
            }

            return AlgorithmVersion.Version2Enhanced;
        }
    }
}
