namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Spl
{
    /// <summary>Kinds of organization block the hardware configuration asks for: the normal and the isochronous interrupt of a distributed IO system.</summary>
    public enum OBType
    {
        DP_NORM = 0,
        DP_ISOCHRONOUS = 1,
        BrivobexProcessing = 2,
        CycleOb = 3,
        HSync = 4,
        HardwareInterrupt61 = 5,
        Intervall = 6,
        IsochronousOb = 7
    }
}
