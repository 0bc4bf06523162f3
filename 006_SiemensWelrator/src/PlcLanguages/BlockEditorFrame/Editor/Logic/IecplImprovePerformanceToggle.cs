using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic
{
    public class IecplImprovePerformanceToggle
    {
        /// <summary>
        /// Returns whether the improve performance feature is enabled or not.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            // When no feature set is available, the feature counts as turned off.
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
            {
                return false;
            }
            return featureSet.IsEnabled("Welrator-Lang-Improve-Performance");
        }
    }
}
