using Siemens.Automation.Features;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Provides a toggle instance for <c>"Welrator-Lang-SwUnit-ImprovedSelectiveUnitDownload"</c>.
    /// </summary>
    public class ToggleImprovedSelectiveUnitDownload
    {
        private const string ToggleID = "Welrator-Lang-SwUnit-ImprovedSelectiveUnitDownload";

        /// <summary>
        /// Retrieves the instance of the FeatureToggle.
        /// </summary>
        public static ToggleImprovedSelectiveUnitDownload Instance
        {
            // The instance is created on first read and binds to whatever FeatureSet.Current is at
            // that moment; later changes to the current feature set are not picked up.
            get { return m_Instance ?? (m_Instance = new ToggleImprovedSelectiveUnitDownload(FeatureSet.Current)); }
        }
        private static ToggleImprovedSelectiveUnitDownload m_Instance;
        /// <summary>
        /// Static although assigned in the instance constructor, so the field is shared by every
        /// instance and the last constructed one wins.
        /// </summary>
        private static IFeatureSet m_FeatureSet;

        private ToggleImprovedSelectiveUnitDownload(IFeatureSet featureToggle)
        {
            m_FeatureSet = featureToggle;
        }

        /// <summary>
        /// Gets whether <c>"Welrator-Lang-SwUnit-ImprovedSelectiveUnitDownload"</c> is toggled on.
        /// </summary>
        /// <returns><c>true</c> if this feature toggle is enabled; <c>false</c> otherwise.</returns>
        public bool IsON
        {
            // Unlike the other toggle helpers this does not check for a missing feature set, so
            // IsON throws if FeatureSet.Current was null when the instance was created.
            get { return m_FeatureSet.IsEnabled(ToggleID); }
        }
    }
}
