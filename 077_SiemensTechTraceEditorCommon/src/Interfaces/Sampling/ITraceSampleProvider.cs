namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>The samples of a trace record: where each signal's column is, and writers that add samples.</summary>
    public interface ITraceSampleProvider
    {
    }
}
