namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the device items that are not failsafe capable.</summary>
    public interface IFailsafeFilterNotFailsafeCapable : IFailsafeNavigationFilterBase
    {
    }
}
