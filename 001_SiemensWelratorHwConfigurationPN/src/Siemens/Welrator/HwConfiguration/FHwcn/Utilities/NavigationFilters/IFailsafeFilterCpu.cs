namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the CPUs.</summary>
    public interface IFailsafeFilterCpu : IFailsafeNavigationFilterBase
    {
    }
}
