namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Failsafe block subtypes
    /// </summary>
    public enum FailsafeBlockSubtype
    {
        /// <summary>
        /// unknown subtype
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// F-Driver FIOBOI
        /// </summary>
        DriverFioboi = 10,
        /// <summary>
        /// F-Driver FIOCGP
        /// </summary>
        DriverFiocgp = 20,
        /// <summary>
        /// DP communication
        /// </summary>
        Communication_DP = 100,
        /// <summary>
        /// PBK communication
        /// </summary>
        Communication_PBK = 101,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FSB_BINARY = 102,
        FSB_CONFIGURABLE = 103,
        FSB_NETS7 = 104,
        FSB_NET_DP = 105,
        LIB_RECEIVE_FBLK_500_DPDPID = 106,
        LIB_S7FB_USEND_TO_110 = 107,
        None = 108,
        None_Unknown = 109,
        any = 110,
    }
}
