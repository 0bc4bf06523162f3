namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter
{
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;

    /// <summary>
    /// Contract to get online and offline geo addresses.
    /// </summary>
    internal interface IGeoAddressProxy
    {
        /// <summary>
        /// Gets the online geo address.
        /// </summary>
        /// <param name="module">The module to get the online geo address.</param>
        /// <returns>The online geo address of the module.</returns>
        IGeoAddressItem GetOnlineGeoAddress(IFailsafeNoDilModule module);

        /// <summary>
        /// Gets the offline geo addresses.
        /// </summary>
        /// <param name="module">The module to get the offline geo addresses.</param>
        /// <returns>An array of geo addresses.</returns>
        IGeoAddressItem[] GetOfflineGeoAddresses(IFailsafeNoDilModule module);
    }
}
