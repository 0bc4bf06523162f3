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
        // Members the RSE's callers name: the central and decentralized flags are bits of their own (the callers combine
        // and test them), the others values free of them.
        Central = 2048,
        CentralPeripherie = 0x200,
        DEZENTRAL = 4096,
        DP = 6144,
        LOKAL = 8192,
        NormalPeripherie = 10240,
        Output = 12288,
        PERIPHERIE_DI_DO = 14336,
        PERIPHERIE_DP = 16384,
        PERIPHERIE_EXT = 18432,
        PERIPHERIE_PERIPHERIE = 20480,
        PERIPHERIE_SM = 22528,
        PERIPHERIE_VIRTUAL_PN_DEVICE = 24576,
        PIP_PERIPHERY = 26624,
        PNP = 28672,
        Remote = 30720,
        Virtual = 32768,
        ZN = 34816,
        DezentralizedPeripherie = 0x400,
        HMIPeripherie = 36864,
        IrtPeripherie = 38912,
        ProfibusPeripherie = 40960,
        RtPeripherie = 43008,
        Undefined = 45056,
    }
    #endregion
}
