/*
 * Works out how the password protection algorithm changes when a PC station's firmware moves from
 * one version to another. Each version string is parsed into an FwVersion and sorted into one of
 * three AlgorithmVersion tiers by comparing it against two reference versions. The two tiers'
 * integer values are then subtracted, and the sign of the difference selects Downgrade, Upgrade or
 * NoChange.
 */
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Enum;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword._Interfaces.Exchange;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces;
using System;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Exchange
{
    internal class PcStationAlgorithmExchangeResolver : IAlgorithmExchangeResolver
    {
        private readonly FwVersion.CompareResults Lesser = FwVersion.CompareResults.Lesser;
        private readonly FwVersion.CompareResults Greater = FwVersion.CompareResults.Greater;
        private readonly FwVersion.CompareResults Equal = FwVersion.CompareResults.Equal;
        /// <summary>
        /// Lower bound of the Version2 tier: any firmware that compares Lesser than this maps to
        /// Version1.
        /// </summary>
        private readonly string m_RefVersion = "V2.0";
        /// <summary>
        /// Firmware at or above this version maps to Version2Enhanced.
        /// </summary>
        private readonly string m_CurrentRefVersion = "V21.9";

        internal PcStationAlgorithmExchangeResolver()
        {
        }

        AlgorithmExchangeState IAlgorithmExchangeResolver.GetAlgorithmExchangeState(string prevVersion, string currentVersion, params string[] upgradableVersions)
        {
            return AlgorithmExchangeStateChecker(prevVersion, currentVersion);
        }

        private AlgorithmExchangeState AlgorithmExchangeStateChecker(string prevVersion, string currentVersion)
        {
            FwVersion fwVersionPrevious = new FwVersion(prevVersion);
            FwVersion fwVersionCurrent = new FwVersion(currentVersion);

            AlgorithmVersion algVersionPrevious = GetAlgorithmVersion(fwVersionPrevious);
            AlgorithmVersion algVersionCurrent = GetAlgorithmVersion(fwVersionCurrent);

            // Only the tiers are compared, never the firmware itself, so two versions in the same
            // tier give NoChange. For example, "V2.0" and "V2.5" both map to Version2.
            int compare = (int)algVersionCurrent - (int)algVersionPrevious;

            if (compare <= -1)
                return AlgorithmExchangeState.Downgrade;

            if (compare >= 1)
                return AlgorithmExchangeState.Upgrade;

            return AlgorithmExchangeState.NoChange;
        }

        /// <summary>
        /// Sorts firmware into three tiers: below "V2.0" gives Version1, from "V2.0" up to but not
        /// including "V21.9" gives Version2, and "V21.9" or later gives Version2Enhanced.
        /// </summary>
        private AlgorithmVersion GetAlgorithmVersion(FwVersion fwVersion)
        {
            if (fwVersion.CompareTo(m_RefVersion) == Lesser)
                return AlgorithmVersion.Version1;
            if (fwVersion.CompareTo(m_RefVersion) == Greater || fwVersion.CompareTo(m_RefVersion) == Equal)
            {
                // Reached only for firmware at or above m_RefVersion, so a Lesser result here
                // marks the middle tier.
                if (fwVersion.CompareTo(m_CurrentRefVersion) == Lesser)
                    return AlgorithmVersion.Version2;
            }

            return AlgorithmVersion.Version2Enhanced;
        }
    }
}
