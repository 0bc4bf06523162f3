namespace Siemens.Welrator.HwConfiguration.Basics.Browsing
{
    public interface ISystemRedundancyFeatureChecks
    {
    }
}
