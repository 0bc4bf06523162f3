using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.BlockServices.Common.Util
{
    /// <summary>
    /// Provides a toggle instance for <c>"Welrator-Lang-Compiler-IdentFreePlusExpand"</c>: with it on, the plus
    /// expansion and the plus statements work on the compiler idents of the operands instead of the ident manager.
    /// </summary>
    public class ToggleIdentFreePlusExpand
    {
        private const string ToggleID = "Welrator-Lang-Compiler-IdentFreePlusExpand";

        /// <summary>
        /// Retrieves the instance of the FeatureToggle, bound to the feature set current at its first use.
        /// </summary>
        public static ToggleIdentFreePlusExpand Instance
        {
            get { return m_Instance ?? (m_Instance = new ToggleIdentFreePlusExpand(FeatureSet.Current)); }
        }
        private static ToggleIdentFreePlusExpand m_Instance;

        private readonly IFeatureSet m_FeatureSet;

        private ToggleIdentFreePlusExpand(IFeatureSet featureSet)
        {
            m_FeatureSet = featureSet;
        }

        /// <summary>
        /// Gets whether the toggle is on; without a feature set it is off.
        /// </summary>
        public bool IsON
        {
            get { return m_FeatureSet != null && m_FeatureSet.IsEnabled(ToggleID); }
        }
    }
}
