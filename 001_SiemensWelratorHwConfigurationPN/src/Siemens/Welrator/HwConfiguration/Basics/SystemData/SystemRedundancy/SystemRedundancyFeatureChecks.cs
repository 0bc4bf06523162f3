using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy
{
    /// <summary>
    /// Whether the system-redundancy features of this installation are switched on. They are read from the
    /// installation's feature set on every call, so a switch made during a session counts at once.
    /// </summary>
    public class SystemRedundancyFeatureChecks : ISystemRedundancyFeatureChecks
    {
        /// <summary>The feature that switches on system redundancy through redundant IO devices (SDR).</summary>
        public const string SdrSystemRedundancyFeature = "Hwcn-PnFunctions-SdrSystemRedundancy";

        public bool IsSdrSystemRedundancySupported()
        {
            return FeatureSet.Current.IsEnabled(SdrSystemRedundancyFeature);
        }
    }
}
