namespace Siemens.TechTrace.Editor.Interfaces.Sampling
{
    /// <summary>How a sample reader reads: whether a gap between samples is read as not-a-number.</summary>
    public class TraceSampleReaderSettings
    {
        public bool TreatGapsAsNaN { get; set; } = true;
    }
}
