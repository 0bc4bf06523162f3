namespace Siemens.Welrator.HwConfiguration.Isochron
{
    /// <summary>Opens the property view at the place it was made for (e.g. the sync domain's isochronous settings).</summary>
    public interface IPvcNavigator
    {
        void Navigate();
    }
}
