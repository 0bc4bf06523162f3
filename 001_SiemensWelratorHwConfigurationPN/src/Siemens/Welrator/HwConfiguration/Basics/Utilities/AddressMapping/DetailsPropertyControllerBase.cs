namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    public abstract class DetailsPropertyControllerBase
    {
    }
}
