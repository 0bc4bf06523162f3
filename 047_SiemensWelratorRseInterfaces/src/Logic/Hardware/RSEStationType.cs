namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    #region StationType
    public enum RSEStationType
    {
        /// <summary>
        /// Default is 0, so an uninitialised station type reads as Default.
        /// </summary>
        Default,
        Central,
        PC,
        S5,
        ProfibusDP,
        ProfinetIO,
        Asi,
        Virtual,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        DP_STATION = 8,
        eCENTRAL = 9,
        eDEVICE = 10,
        eDP = 11,
        eIRT = 12,
        eInvalid = 13,
        eRT = 14,
        eS5 = 15,
        eTSEND = 16,
    }
    #endregion
}
