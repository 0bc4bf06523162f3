namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>Adds samples to a trace record, one value per signal column.</summary>
    public interface ITraceSampleWriter : System.IDisposable
    {
    }
}
