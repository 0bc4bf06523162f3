namespace Siemens.Welrator.HwConfiguration.FHwcn.Utilities
{
    public interface IFAddressUtilities
    {
    }
}
