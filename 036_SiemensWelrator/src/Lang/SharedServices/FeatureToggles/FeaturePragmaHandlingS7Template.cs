using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle "Simatic-Lang-CI-V21-S7-Templates" 
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeaturePragmaHandlingS7Template
    {
        /// <summary>
        /// The ID is public so callers can name the toggle, but testing it alone skips the CICD
        /// precondition checked below.
        /// </summary>
        public const string CFeatureToggleID = "Simatic-Lang-CI-V21-S7-Templates";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            var features = FeatureSet.Current;

            if (features == null)
            {
                return false;
            }

            // The template toggle only counts when text LAD or text FBD editing is enabled, so it
            // cannot be switched on by itself.
            bool cicdIsEnabled = FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLAD) 
                || FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextFBD);

            // Both must hold; for example, toggle on with both CICD subfeatures off gives false.
            return cicdIsEnabled && features.IsEnabled(CFeatureToggleID);
        }
    }
}
