using Siemens.Automation.Features;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    /// <summary>
    /// Public API to get information about the know-how protection feature mainFeature.
    /// </summary>
    public class KnowHowProtectionRemovePasswordhash
    {
        /// <summary>
        /// Query if the feature is enabled in the runtime environment.
        /// </summary>
        /// <returns>True if the feature is enabled, false otherwise.</returns>
        public static bool IsFeatureEnabled()
        {
            var featureSet = FeatureSet.Current;

            // Without a current feature set the switch reads as off, so callers never need to
            // handle a null set themselves.
            if (featureSet == null)
            {
                return false;
            }

            return featureSet.IsEnabled("Simatic-Lang-KnowHowProtection-RemovePasswordhash");
        }
    }
}
