using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public class SmartCompletionToggle
    {
        /// <summary>
        /// Returns whether the SmartCompletion feature is enabled or not.
        /// </summary>
        public static bool IsFeatureEnabled()
        {                
            // When no feature set is available, the feature counts as turned off.
            IFeatureSet featureSet = FeatureSet.Current;
            if(featureSet == null)
            {
                return false;
            }
            return featureSet.IsEnabled("Welrator-Lang-SmartCompletion");
        }
    }
}
