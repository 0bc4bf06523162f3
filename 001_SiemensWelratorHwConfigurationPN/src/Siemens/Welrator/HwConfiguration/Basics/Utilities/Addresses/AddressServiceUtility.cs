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

        /// <summary>The address services (the DLC) of the working context; null where the context has none.</summary>
        public static Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.IAddressServiceProvider GetAddressServiceProvider(IWorkingContext workingContext)
        {
            return workingContext?.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider") as Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.IAddressServiceProvider;
        }

        /// <summary>The address services of the working context the object is in.</summary>
        public static Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses.IAddressServiceProvider GetAddressServiceProvider(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
        {
            return coreObject == null ? null : GetAddressServiceProvider(GeneralUtilities.GetWorkingContext(coreObject));
        }
    }
}
