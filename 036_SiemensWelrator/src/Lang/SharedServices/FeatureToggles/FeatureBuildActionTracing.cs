/*
 * Reports whether the build action tracing feature toggle is on, and treats a missing current
 * feature set as off.
 */
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    public static class FeatureBuildActionTracing
    {
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-Build-ActionTracing");
        }
    }
}
