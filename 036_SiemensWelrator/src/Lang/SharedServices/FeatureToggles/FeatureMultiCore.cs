using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Feature toggle for multiple CPU cores.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureMultiCore
    {
        /// <summary>
        /// The toggle ID is the key looked up in FeatureSet.Current, so renaming it switches the
        /// feature off wherever the old name is configured.
        /// </summary>
        private const string CFeatureToggleID = "Simatic-Lang-MultiCore";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            var features = FeatureSet.Current;

            // With no current feature set there is nothing to ask, so the feature counts as off
            // rather than throwing.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
