using Siemens.Welrator.Lang.FLD.Text.DOLInternal.FeatureToggleInfo;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import
{
    /// <summary>
    /// The feature toggle interface for TextFld.
    /// </summary>
    public class FeatureToggleInfo : IFeatureToggleInfo
    {
        /// <summary>
        /// Determines whether the TextLad feature is enabled.
        /// </summary>
        /// <returns>True if TextLad is enabled, false otherwise.</returns> 
        public bool IsTextLadFeatureEnabled()
        {
            // Each check asks FeatureCICD every time, so a switch changed at run time takes effect
            // on the next call.
            return FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLad);
        }

        /// <summary>
        /// Determines whether the S7TemplateImport feature is enabled. 
        /// </summary>
        /// <returns>True if the S7TemplateImport feature is enabled, false otherwise.</returns> 
        public bool IsS7TemplateFeatureEnabled()
        {
            return FeatureCICD.IsFeatureEnabled(SubFeatureCICD.S7TemplateImport);
        }
        /// <summary>
        /// Determines whether the CardinalityRemoval feature is enabled. 
        /// </summary>
        /// <returns>True if the CardinalityRemoval feature is enabled, false otherwise.</returns>
        public bool IsCardinalityRemovalFeatureEnabled()
        {
            return FeatureCICD.IsFeatureEnabled(SubFeatureCICD.CardinalityRemoval);
        }
    }
}
