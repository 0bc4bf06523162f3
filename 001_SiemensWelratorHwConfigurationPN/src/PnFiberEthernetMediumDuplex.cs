namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>
    /// This enumeration contains all medium duplex combinations
    /// allowed for a fibre transceiver.
    /// </summary>
    internal enum PnFiberEthernetMediumDuplex : uint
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
        /// Full Duplex 100 Mbit FO
        /// </summary>
        Fullduplex100MbitFO = 0x12, // 18

        /// <summary>
        /// Full Duplex 100 Mbit FO-LD
        /// </summary>
        Fullduplex100MbitFOLD = 0x2E, // 46

        /// <summary>
        /// Full Duplex 100 Mbit FO-POF
        /// </summary>
        Fullduplex100MbitPOF = 0x36, // 54

        /// <summary>
        /// Automatic selection of duplex mode and speed
        /// </summary>
        Automatic = 0x08
    }
}
