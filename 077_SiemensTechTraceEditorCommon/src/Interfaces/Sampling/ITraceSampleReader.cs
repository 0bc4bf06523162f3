namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>Reads the samples of a trace record, one after the other.</summary>
    public interface ITraceSampleReader : System.IDisposable
    {
        bool Read();
        ulong GetSampleTimeStamp();
    }
}
