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
        Virtual
    }
    #endregion
}
