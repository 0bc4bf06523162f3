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
        PeriVirtual = 256,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Central = 512,
        CentralPeripherie = 1024,
        DEZENTRAL = 2048,
        DP = 4096,
        LOKAL = 8192,
        NormalPeripherie = 16384,
        Output = 32768,
        PERIPHERIE_DI_DO = 65536,
        PERIPHERIE_DP = 131072,
        PERIPHERIE_EXT = 262144,
        PERIPHERIE_PERIPHERIE = 524288,
        PERIPHERIE_SM = 1048576,
        PERIPHERIE_VIRTUAL_PN_DEVICE = 2097152,
        PIP_PERIPHERY = 4194304,
        PNP = 8388608,
        Remote = 16777216,
        Virtual = 33554432,
        ZN = 67108864,
    }
    #endregion
}
