using Siemens.Welrator.HwConfiguration.Basics.Acf;
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// The ACF of the address overview of a device.
    /// </summary>
    internal class AcfAddressOverview : AcfBase
    {
    }
}
