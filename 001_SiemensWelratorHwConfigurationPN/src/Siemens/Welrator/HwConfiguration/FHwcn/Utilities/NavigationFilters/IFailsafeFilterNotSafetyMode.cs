namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the CPUs not in safety mode.</summary>
    public interface IFailsafeFilterNotSafetyMode : IFailsafeNavigationFilterBase
    {
    }
}
