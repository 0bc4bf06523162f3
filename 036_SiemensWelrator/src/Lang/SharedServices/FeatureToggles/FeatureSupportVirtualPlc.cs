using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureSupportVirtualPlc
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-SupportVirtualPlc" feature toggle.
       /// </summary>
       /// <returns><c>true</c>, iff feature toggle is on; <c>false</c> otherwise</returns>
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            // When no feature set is current, the virtual PLC toggle reads as off instead of
            // throwing a null reference error.
            return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-SupportVirtualPlc");
        }
    }
}
