namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>A diagnosis keyword of a node: a kind of diagnosis the node reports (one of KeywordIDs).</summary>
    public class DiagnosticKeyword
    {
        public ushort KeywordId { get; set; }
    }
}
