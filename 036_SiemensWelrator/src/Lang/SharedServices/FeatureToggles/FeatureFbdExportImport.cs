using Siemens.Automation.Features;
using Siemens.Automation.Signing;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// <para>V16 only, no roll over possible, MLCompiler - Integration TextFBD-Import-/Export.</para>
    /// <para>Filename: FeatureFbdExportImport.cs</para>
    /// <para>Introduced for: V16</para>
    /// <para>Removal for: latest V16 maintenance release</para>
    /// <para>This module is located at the common part of ConsistencyUnit PLInternal, since the PL compiler is central for all MDLs of WELRATOR_ST. As a result all MDLs get access to this framework.</para>
    /// <para>As being common/central for any other MDL of WELRATOR_ST this module has to be compiled with the lowest environment version out of all PLC MDLs building this ConsistencyUnit.</para>    
    /// <para>    &lt;&lt;&lt;now active code&gt;&gt;&gt;</para>
    /// <para>else</para>
    /// <para>    &lt;&lt;&lt;code when feature is not used&gt;&gt;&gt;</para>
    /// <para>Activation in any of these controls will enable the affected functionality.</para>
    /// </summary>
    public static class FeatureFbdExportImport
    {
        /// <summary>
        /// Reads only the Mlc key, independent of FeatureCICD.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;
            return featureSet.IsEnabled("Welrator-Lang-CI-V21-TextFBD-Mlc");
        }
    }
}
