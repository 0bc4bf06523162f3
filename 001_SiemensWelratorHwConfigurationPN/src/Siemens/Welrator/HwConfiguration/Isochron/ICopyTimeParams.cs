namespace Siemens.Welrator.HwConfiguration.Isochron
{
    /// <summary>
    /// The copy times of a controller's isochronous process image partitions: the data cycle time (TDC) the
    /// copies take and the least one they need.
    /// </summary>
    public interface ICopyTimeParams
    {
        int CountOfIsochronPIPs { get; }

        long TDC { get; }

        long TDCMin { get; }

        bool IsTDCLessThanTDCMin { get; }
    }
}
