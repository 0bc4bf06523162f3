namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies.ReaderWriter;

    /// <summary>
    /// Exposes results for comparing F-Source- and F-destination-address.
    /// </summary>
    public interface IFailsafeNoDilOnlineOfflineAddressCompareResult
    {
        /// <summary>
        /// Gets or sets a value indicating whether the values of the F-Source- and F-destination-address are the same
        /// and the values of the F-Parameter-crc is the same (offline to online).
        /// </summary>
        /// <value>
        /// <c>true</c> if addresses and crcs are equal; otherwise, <c>false</c>.
        /// </value>
        bool AddressesAndCrcsAreEqual { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the values of the F-Source- and F-destination-address are the same (offline to online).
        /// </summary>
        /// <value>
        /// <c>true</c> if addresses are equal; otherwise, <c>false</c>.
        /// </value>
        bool AddressesAreEqual { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the CRC values of a Fail Safe Module are equal (offline to online).
        /// </summary>
        /// <value>
        ///   <c>true</c> if CRC values are equals; otherwise, <c>false</c>.
        /// </value>
        bool CrcAreEqual { get; set; }

        /// <summary>
        /// Gets a value indicating whether the geo addresses of the module are equal.
        /// This operation cannot detect a 1:1 match.
        /// This means it is possible that the online _and_ offline contains two copies of the target.
        /// TRUE means at least one match.
        /// </summary>
        bool GeoAddressesAreEqual { get; }

        /// <summary>
        /// Gets or sets a value indicating whether online and offline hardware is differ.
        /// The CRC will mismatch in this case!
        /// </summary>
        /// <value>
        /// <c>true</c> if hardware is differ; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>The offline configuration represents a multimodule.</remarks>
        bool HardwareDetectedDifference { get; set; }

        
        /// <summary>
        /// Gets or sets the online F-Destination-address from safety dataset M0.
        /// </summary>
        /// <value>
        /// The online F-Destination-address from safety dataset M0.
        /// </value>
        int OnlineFDestinationAddress { get; set; }

        /// <summary>
        /// Gets or sets the offline F-Destination-address of the module.
        /// </summary>
        /// <value>
        /// The offline F-Destination-address of the module.
        /// </value>
        int OfflineFDestinationAddress { get; set; }

        /// <summary>
        /// Gets or sets the online F-Source-address from safety dataset M0.
        /// </summary>
        /// <value>
        /// The online F-Source-address from safety dataset M0.
        /// </value>
        int OnlineFSourceAddress { get; set; }

        /// <summary>
        /// Gets or sets the offline F-Source-address of the module.
        /// </summary>
        /// <value>
        /// The offline F-Source-address of the module.
        /// </value>
        int OfflineFSourceAddress { get; set; }

        /// <summary>
        /// Gets or sets the online F-Parameter-crc from the safety dataset IuM0.
        /// </summary>
        /// <value>
        /// The online F-Parameter-crc from safety dataset IuM0.
        /// </value>
        uint OnlineFParCrc { get; set; }

        /// <summary>
        /// Gets or sets the offline F-Parameter-crc of the module.
        /// </summary>
        /// <value>
        /// The offline F-Parameter-crc of the module.
        /// </value>
        uint OfflineFParCrc { get; set; }

        /// <summary>
        /// Gets or sets the online module count compare.
        /// </summary>
        /// <value>
        /// The online module count compare.
        /// </value>
        ModuleCountResult OnlineModuleCountCompare { get; set; }

        /// <summary>
        /// Gets or sets the online geo address.
        /// </summary>
        /// <value>
        /// The online geo address.
        /// </value>
        IGeoAddressItem OnlineGeoAddress { get; set; }

        /// <summary>
        /// Gets or sets the offline geo addresses.
        /// </summary>
        /// <value>
        /// The offline geo addresses.
        /// </value>
        IGeoAddressItem[] OfflineGeoAddresses { get; set; }
    }
}
