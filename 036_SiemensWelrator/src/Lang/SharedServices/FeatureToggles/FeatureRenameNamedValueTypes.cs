using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle to rename NVT instead of throwing an exception with a hint to rename the contained rows.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureRenameNamedValueTypes
    {
        /// <summary>
        /// The toggle is private, so callers can only query it through IsFeatureEnabled.
        /// </summary>
        private const string CFeatureToggleID = "Simatic-Lang-Rename-NamedValueTypes";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            // Renaming is only allowed when this returns true.
            var features = FeatureSet.Current;

            // No feature set means renaming stays off.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
