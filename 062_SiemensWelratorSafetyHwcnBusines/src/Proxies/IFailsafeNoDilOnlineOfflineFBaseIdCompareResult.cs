namespace Siemens.Welrator.Safety.Hwcn.BusinessLogic.Proxies
{
    /// <summary>
    /// Exposes results for comparing F-Source- and F-destination-address.
    /// </summary>
    public interface IFailsafeNoDilOnlineOfflineFBaseIdCompareResult
    {
        /// <summary>
        /// Gets or sets the value of the FBaseID of the online module.
        /// </summary>
        /// <value>
        /// The CRC value of the FBaseID of the online module.
        /// </value>
        long OnlineFBaseId { get; set; }

        /// <summary>
        /// Gets or sets the value of the FBaseID of the offline module.
        /// </summary>
        /// <value>
        /// The FBaseID of the offline module.
        /// </value>
        long OfflineFBaseId { get; set; }

        /// <summary>
        /// Gets or sets the value of the FBaseID CRC of the online module.
        /// </summary>
        /// <value>
        /// The CRC value of the FBaseID of the online module.
        /// </value>
        uint OnlineFBaseIdCrc { get; set; }

        /// <summary>
        /// Gets or sets the value of the FBaseID CRC of the offline module.
        /// </summary>
        /// <value>
        /// The CRC value of the FBaseID of the offline module.
        /// </value>
        uint OfflineFBaseIdCrc { get; set; }

        /// <summary>
        /// Gets a value indicating whether the values of online and offline FBaseId are identical.
        /// </summary>
        bool OnlineOfflineFBaseIdAreEqual { get; }

        /// <summary>
        /// Gets a value indicating whether the values of online and offline FBaseId CRC are identical
        /// </summary>
        bool OnlineOfflineFBaseIdCrcAreEqual { get; }
    }
}
