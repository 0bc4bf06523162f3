namespace Siemens.Welrator.HwConfiguration.Isochron.CopyTime
{
    /// <summary>Calculates, for the IO system of an interface, the sum of the input and output copy times (Tki + Tko).</summary>
    public interface IProfinetIOSystemTkiTkoCalculator
    {
        long GetTkiTkoSum();
    }
}
