using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.IPI.Utilities.Toggles
{
    /// <summary>
    /// Provides a toggle instance for <c>"Welrator-Lang-IPI-DbMultiplexing"</c>: whether the IPI
    /// targets keep their types in step too (data block multiplexing), not only their instances.
    /// </summary>
    public class ToggleDbMultiplexing
    {
        private const string ToggleID = "Welrator-Lang-IPI-DbMultiplexing";

        /// <summary>
        /// Retrieves the instance of the FeatureToggle (bound to the feature set current at its first read).
        /// </summary>
        public static ToggleDbMultiplexing Instance
        {
            get { return m_Instance ?? (m_Instance = new ToggleDbMultiplexing(FeatureSet.Current)); }
        }
        private static ToggleDbMultiplexing m_Instance;

        private readonly IFeatureSet m_FeatureSet;

        private ToggleDbMultiplexing(IFeatureSet featureSet)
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
