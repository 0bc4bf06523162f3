namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Spl
{
    /// <summary>Kinds of organization block the hardware configuration asks for: the normal and the isochronous interrupt of a distributed IO system.</summary>
    public enum OBType
    {
        DP_NORM = 0,
        DP_ISOCHRONOUS = 1
    }
}
