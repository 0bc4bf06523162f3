namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>The address services of the hardware configuration (a DLC).</summary>
    public interface IAddressServiceProvider
    {
        IAddressNavigationService GetNavigationService();
    }
}
