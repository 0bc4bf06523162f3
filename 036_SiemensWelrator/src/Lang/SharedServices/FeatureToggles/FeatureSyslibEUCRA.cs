using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle for Syslib EUCRA
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureSyslibEUCRA
    {
        /// <summary>
        /// The toggle is private, so callers only see the boolean result.
        /// </summary>
        private const string CFeatureToggleID = "Simatic-Lang-SyslibEUCRA";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            // The current set is read on every call.
            var features = FeatureSet.Current;

            // When no feature set exists the toggle reports off.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
