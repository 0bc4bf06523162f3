using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureTextLADExportImport
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-TextLAD-ExportImport" feature toggle.
       /// </summary>
       /// <returns><c>true</c>, iff feature toggle is on; <c>false</c> otherwise</returns>
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            // When no feature set is current, this reads as off instead of throwing, so callers
            // can query it at any time.
            return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-TextLAD-ExportImport");
        }
    }
}
