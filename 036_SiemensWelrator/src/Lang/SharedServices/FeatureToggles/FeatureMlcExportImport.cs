using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureMlcExportImport
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-Mlc-ExportImport" feature toggle.
       /// </summary>
       /// <returns><c>true</c>, iff feature toggle is on; <c>false</c> otherwise</returns>
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            // When no feature set is current, this reads as off; other helpers combine this same
            // toggle with a per-language one.
            return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-Mlc-ExportImport");
        }
    }
}
