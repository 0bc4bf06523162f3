using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Make governed shape something (HMI-Flags,...) rely on configured types when features are active instead of derived type.
    /// </summary>
    public static class FeatureBlockInterfaceConfiguredTypesDerivedBehavior
    {
        /// <summary>
        /// True to us the derived types for governed shapes like Type or Start-Value or HMI-Flags.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            // With no current feature set the feature is off.
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;
            return featureSet.IsEnabled("Welrator-Lang-BlockInterface-ConfiguredTypes-Derived-HmiFlags-and-Accessibility");
        }
    }
}
