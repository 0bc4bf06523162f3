namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A range of numbers, both ends included.</summary>
    public class RangeEntry
    {
        public int MinValue { get; set; }

        public int MaxValue { get; set; }
    }
}
