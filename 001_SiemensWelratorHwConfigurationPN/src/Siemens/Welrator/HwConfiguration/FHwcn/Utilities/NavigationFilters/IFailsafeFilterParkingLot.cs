namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities.NavigationFilters
{
    /// <summary>The filter that takes out the modules at the parking place.</summary>
    public interface IFailsafeFilterParkingLot : IFailsafeNavigationFilterBase
    {
    }
}
