namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the communication processors.</summary>
    public interface IFailsafeFilterCp : IFailsafeNavigationFilterBase
    {
    }
}
