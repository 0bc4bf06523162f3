using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// <para>Features controlling all features in scope of FSC request 464 (PDC20180) - Documentation Engine.</para>
    /// <para>Filename: FeatureCommon.cs</para>
    /// <para>Introduced for: V16</para>
    /// <para>Removal for: latest V16 maintenance release</para>
    /// <para>Implementation feature control and commenting of whole areas:</para>
    /// <para></para>
    /// <para>if (true == FeaturePlcDataExport.IsFeatureEnabled()).</para>
    /// <para>    &lt;&lt;&lt;now active code&gt;&gt;&gt;</para>
    /// <para>else</para>
    /// <para>    &lt;&lt;&lt;code when feature is not used&gt;&gt;&gt;</para>
    /// <para>Activation in any of these controls will enable the affected functionality.</para>
    /// <para>This module is located at the common part of ConsistencyUnit PLInternal, since the framework is central for all MDLs of WELRATOR_ST. As a result all MDLs get access to this framework.</para>
    /// <para>As being common/central for any other MDL of WELRATOR_ST this module has to be compiled with the lowest environment version out of all PLC MDLs building this ConsistencyUnit.</para>
    /// <para>This is main reason to create new file, ...NewToV16 suffix was considered as not fitting, since has nothing to do with V16.</para>
    /// </summary>
    public static class FeatureInstructionParameterNames
    {
        /// <summary>
        /// Needs CI-V21 with TextLAD or TextFBD, plus the ParameterNames key.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;
            // The sub-feature checks make further feature set reads, so a change to the feature
            // set between reads could give mixed results.
            return (FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextLAD) || FeatureCICD.IsFeatureEnabled(SubFeatureCICD.TextFBD)) &&
                   featureSet.IsEnabled("Welrator-Lang-CI-V21-ParameterNames");
        }
    }
}
