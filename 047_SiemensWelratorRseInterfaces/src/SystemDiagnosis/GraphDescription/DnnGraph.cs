namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The system diagnosis graph of a controller: the node at its top, under which the hardware hangs.</summary>
    public class DnnGraph
    {
        public NodeBase ToplevelNode { get; set; }

        /// <summary>The text lists of the whole graph, the manufacturers' among them.</summary>
        public System.Collections.Generic.IList<TextListInfo> TextListInfo { get; } = new System.Collections.Generic.List<TextListInfo>();
    }
}
