namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The system diagnosis graph of a controller: the node at its top, under which the hardware hangs.</summary>
    public class DnnGraph
    {
        public NodeBase ToplevelNode { get; set; }
    }
}
