using System;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Handles termination of feature set:
    /// Welrator-Lang-CI-V21-TextLAD-Mlc          (je 625): MLCompiler-Integration TextLAD-Import-/Export (bisher BT)
    /// Welrator-Lang-CI-V21-TextFBD-Mlc          (je 601): MLCompiler-Integration TextFBD-Import-/Export (bisher BT)
    /// Welrator-Lang-CI-V21                      (je 594): CI V21: Optimierungen Übersetzer, Meldungen, Infrastruktur
    ///
    /// The feature is an own feature and not part of issue #787 (FeatureCICD) because of its different partly contained dependencies see details below.
    /// 
    /// Control value "Welrator-Lang-CI-V21-RemoveCardinality" was controlled until V17 by the subfeature "Welrator-Lang-CI-V21-RemoveCardinality"
    /// and until V16/V15 by the feature "Welrator-Lang-CI-RemoveCardinality".
    /// 
    /// The feature ("Welrator-Lang-CI-V21-RemoveCardinality") is obsolete in TIA V18 because the feature is no longer used.
    /// 
    /// <b>Affected files:</b><br/>
    /// SPLMLCompilerInterface.Tia: CIIntegrationPlugin.GetFitForLADIdentification<br/>
    /// NetworkViewsCommon.dll: FindBlockHelper.GetNoCalledBlocks<br/>
    /// NetworkViewsCommon.dll: FindBlockHelper.GetFittingWorkingBlockIdentities<br/>
    /// NetworkViewsCommon.dll: FindBlockHelper.SearchSymbol<br/>
    /// NetworkViewsCommon.dll: FindBlockHelper.GetLADIdentifications<br/>
    /// SPLEditorGraph.Tia: NwDataSource.CopyTo<br/>
    /// 
    /// The feature ensures the deletion of whole feature set at end of version cycle / head time!
    /// 
    /// Implementation feature control and commenting of whole areas:<br/>
    ///
    /// 
    /// Activation in any of these controls will enable the affected functionality.
    /// 
    /// <example>
    /// if (true == FeatureCardinalityRemoval.IsFeatureEnabled())<br/>&#9;&lt;&lt;&lt;now active code&gt;&gt;&gt;<br/>
    /// else<br/>
    /// &#9;&lt;&lt;&lt;code when feature is not used&gt;&gt;&gt;
    /// </example>.
    /// </summary>
    public static class FeatureCardinalityRemoval
    {
        /// <summary>
        /// True if feature is active.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
#pragma warning disable 618
            // prevented by suppressing warning for overall code block since control feature will be removed within next version cycle
            IFeatureSet featureSet = FeatureSet.Current;
            // With no feature set this returns false before any sub-feature is read.
            if (featureSet == null)
                return false;
            // Needs CI-V21 with TextLAD or TextFBD, plus the RemoveCardinality key. This is the
            // same condition as SubFeatureCICD.CardinalityRemoval.
            return (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLAD) || FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextFBD)) &&
                   featureSet.IsEnabled("Welrator-Lang-CI-V21-RemoveCardinality");
#pragma warning restore 618
        }
    }
}
