namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the device items that cannot be registered.</summary>
    public interface IFailsafeFilterNotRegistrable : IFailsafeNavigationFilterBase
    {
    }
}
