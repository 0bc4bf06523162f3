namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// This enumeration contains all mediumdupex combinations that are allowed for selection in
    /// the network configuration or in pn-dialog "Properties - Ethernet interface <active port>" in HW config.
    /// The enum values are directly taken from NDR_ELSM_IFInfo. (Refer to ELSM_InterfaceAndPortStatusInfoDefs.hxx)
    /// </summary>
    internal enum PnEthernetMediumDuplex : uint
    {
        /// <summary>
        /// Half Duplex 10 Mbit
        /// </summary>
        HalfDuplex10Mbit = 0x0A, // 10

        /// <summary>
        /// Full Duplex 10 Mbit
        /// </summary>
        Fullduplex10Mbit = 0x0B, // 11

        /// <summary>
        /// Half Duplex 100 Mbit
        /// </summary>
        Halfduplex100Mbit = 0x0F, // 15

        /// <summary>
        /// Full Duplex 100 Mbit
        /// </summary>
        Fullduplex100Mbit = 0x10, // 16

        /// <summary>
        /// Automatic selection of duplex mode and speed
        /// </summary>
        Automatic = 0x08,

        /// <summary>
        /// Full Duplex 2,5 Gbps - 100Base-T2.5Gbps
        /// </summary>
        BASET2_5G = 0x67,

        /// <summary>
        /// Full Duplex 5 Gbps
        /// </summary>
        BASE5G = 0x68,

        /// <summary>
        /// Full Duplex 25 Gbps Short Range - 25Base-SR
        /// </summary>
        BASESR25G = 0x5D,

        /// <summary>
        /// Full Duplex 25 Gbps Long Range - 25Base-LR
        /// </summary>
        BASELR25G = 0x72,

        /// <summary>
        /// Full Duplex 25 Gbps Extra Long Range - 25Base-ER
        /// </summary>
        BASEER25G = 0x73,

        /// <summary>
        /// Full-Duplex 10 Gbps - 10GBase_T
        /// </summary>
        BASET10G = 0x36 //54
    }
}
