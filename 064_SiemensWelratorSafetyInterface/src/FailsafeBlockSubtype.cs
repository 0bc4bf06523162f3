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
        Communication_PBK = 101
    }
}
