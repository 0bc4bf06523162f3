using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Provides access to the feature toggle
    /// </summary>
    public static class FeatureHMIStructProviderForUDTHavingSDTinLibrary
    {
       /// <summary>
       /// Query the state of the "Welrator-Lang-HMIStructProviderForUDTHavingSDTInLibrary" feature toggle
       /// </summary>
       /// <returns><c>true</c>, iff feature toggle is on; <c>false</c> otherwise</returns>
       public static bool IsFeatureEnabled()
       {
           var featureToggle = FeatureSet.Current;
           // When no feature set is current, this reads as off instead of throwing, so callers may
           // query it before the feature set exists.
           return featureToggle == null ? false : featureToggle.IsEnabled("Welrator-Lang-HMIStructProviderForUDTHavingSDTInLibrary");

       }
    }    
}
