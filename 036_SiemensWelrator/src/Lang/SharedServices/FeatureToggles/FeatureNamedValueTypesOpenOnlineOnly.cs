using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureNamedValueTypesOpenOnlineOnly
    {
        /// <summary>
        /// The currently valid feature toggle for this feature,
        /// which should be removed when this feature toggle is retired
        /// </summary>
        public const string CFeatureToggleID = "Simatic-Lang-NamedValueTypes-OpenOnlineOnly";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            // Same pattern as the other toggles: read the current set once and ask it for this
            // single ID.
            var features = FeatureSet.Current;

            // When no feature set is present the answer is false, so online-only opening stays off
            // by default.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
