using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureNamedValueTypesOfflineDetailedCompare
    {
        /// <summary>
        /// The currently valid feature toggle for this feature,
        /// which should be removed when this feature toggle is retired
        /// </summary>
        public const string CFeatureToggleID = "Simatic-Lang-NamedValueTypes-OfflineDetailedCompare";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            // The ID is public so other code can refer to the same string, and a change here
            // changes what every caller checks.
            var features = FeatureSet.Current;

            // A missing feature set reads as disabled, so callers never see null and need no guard
            // of their own.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
