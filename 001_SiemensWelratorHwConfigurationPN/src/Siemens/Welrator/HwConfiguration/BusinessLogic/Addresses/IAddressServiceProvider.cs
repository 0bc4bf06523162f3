namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    /// <summary>The address services of the hardware configuration (a DLC).</summary>
    public interface IAddressServiceProvider
    {
        IAddressNavigationService GetNavigationService();

        /// <summary>The service that reads the addresses of modules.</summary>
        Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.IAddressDataAccessService GetDataAccessService();

        /// <summary>Makes the sets of data an address verification works on.</summary>
        IAddressVerificationSetFactory GetAddressVerificationSetFactory();

        /// <summary>The service that verifies and assigns addresses.</summary>
        IAddressManagementService GetManagementService();
    }
}
