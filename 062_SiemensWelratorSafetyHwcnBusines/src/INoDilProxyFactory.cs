namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic
{
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies;

    /// <summary>
    /// Factory interface for NoDil proxy objects.
    /// </summary>
    internal interface INoDilProxyFactory : INoDilFactoryBase
    {
        /// <summary>
        /// Creates the FAL proxy.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        /// <returns>IFALProxy.</returns>
        IFALProxy CreateFALProxy(IFailsafeNoDilHeadModuleInternal headModule);

        /// <summary>
        /// Creates the online proxy.
        /// </summary>
        /// <param name="headModule">The head module.</param>
        /// <param name="synchronizeJobId">The synchronize job identifier.</param>
        /// <param name="fAddressUtilities">The f address utilities.</param>
        /// <returns>IOnlineServiceProxy.</returns>
        IOnlineServiceProxy CreateOnlineProxy(IFailsafeNoDilHeadModuleInternal headModule, int synchronizeJobId, Siemens.Welrator.HwConfiguration.FHwcn.Utilities.IFAddressUtilities fAddressUtilities);
    }
}
