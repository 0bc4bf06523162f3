namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    public interface IOTypeController
    {
    }
}
