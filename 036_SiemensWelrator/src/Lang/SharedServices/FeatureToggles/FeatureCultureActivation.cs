using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Handles switch on/off of activation of actual user culture for a user interaction and downlevel-calls like compile, lifecycle, catchups, ... 
    /// </summary>
    /// <remarks>
    /// Adoption: Whenever there is a new entry point in PLC from UI, please verify if a culture activation is required.
    /// </remarks>
    public static class FeatureCultureActivation
    {
        /// <summary>
        /// True if feature is active.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;
            // Only this key is read; it does not depend on the CI-V21 main feature.
            return featureSet.IsEnabled("Welrator-Lang-CI-V21-CultureActivation");
        }
    }
}
