namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses
{
    using Siemens.Automation.Basics;

    /// <summary>Gives the address services of a working context.</summary>
    public static class AddressServiceUtility
    {
        /// <summary>The service that reads the addresses of the context's modules.</summary>
        public static IAddressDataAccessService GetDataAccessService(IWorkingContext workingContext)
        {
            return GetAddressInternalDataAccessService(workingContext);
        }

        /// <summary>The service that also creates addresses of the context's modules.</summary>
        public static IAddressInternalDataAccessService GetAddressInternalDataAccessService(IWorkingContext workingContext)
        {
            return new AddressDataAccessService();
        }
    }
}
