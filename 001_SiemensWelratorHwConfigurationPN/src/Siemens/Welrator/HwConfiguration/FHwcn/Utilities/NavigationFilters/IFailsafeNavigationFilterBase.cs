namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>A filter of navigation results (IFFilterUtilities.FilterNavigationResult applies it).</summary>
    public interface IFailsafeNavigationFilterBase
    {
    }
}
