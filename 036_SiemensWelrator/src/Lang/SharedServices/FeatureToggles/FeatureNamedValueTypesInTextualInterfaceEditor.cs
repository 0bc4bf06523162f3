using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureNamedValueTypesInTextualInterfaceEditor
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-NamedValueTypes-TextualInterfaceEditor" feature toggle.
       /// </summary>
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            // When no feature set is current, the toggle counts as off, so callers never see a
            // null reference error here.
            return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-TextualInterfaceEditor");
        }
    }
}
