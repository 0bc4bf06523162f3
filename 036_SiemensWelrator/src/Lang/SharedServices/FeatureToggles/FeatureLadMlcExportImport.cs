using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureLadMlcExportImport
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-Mlc-ExportImport" feature toggle and "Welrator-Lang-LadMlc-ExportImport" feature toggle.        
       /// </summary>
       /// <returns><code>true, iff feature toggles are on</code></returns>
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            // Without a current feature set both toggles count as off.
            if ( featureToggle == null ) return false; 
            // Both the shared Mlc export/import toggle and the LAD-specific toggle must be on;
            // either one off disables the feature.
            if( featureToggle.IsEnabled("Welrator-Lang-Mlc-ExportImport") 
                && featureToggle.IsEnabled("Welrator-Lang-LadMlc-ExportImport")) return true;
            return false;
        }
    }
}
