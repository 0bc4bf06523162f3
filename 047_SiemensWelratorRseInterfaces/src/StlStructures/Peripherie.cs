namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region Peripherie
    public enum Peripherie
    {
        PeriUnknown = -2,
        PeriEmpty = -1,
        PeriZentrale = 0,
        PeriProfibusDP = 1,
        PeriProfinetIO = 2,
        PeriASi = 3,
        cPeriTeil2 = 8,
        cPeriKanalNorm = 8,
        cPeriKanalDS1 = 16,
        PeriVirtual = 256
    }
    #endregion
}
