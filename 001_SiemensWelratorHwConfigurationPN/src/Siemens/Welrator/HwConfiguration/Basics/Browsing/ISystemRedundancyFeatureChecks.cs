namespace Siemens.Welrator.HwConfiguration.Basics.Browsing
{
    /// <summary>Whether the system-redundancy features of this installation are switched on.</summary>
    public interface ISystemRedundancyFeatureChecks
    {
        /// <summary>True when system redundancy through redundant IO devices (SDR) may be configured.</summary>
        bool IsSdrSystemRedundancySupported();
    }
}
