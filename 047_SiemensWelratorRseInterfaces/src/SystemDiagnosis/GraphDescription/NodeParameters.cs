namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The parameters of a node of the system diagnosis graph: the object it stands for and its kind.</summary>
    public class NodeParameters
    {
        /// <summary>The id of the hardware object the node stands for.</summary>
        public string ObjectId { get; set; }

        /// <summary>The kind of hardware object (by the numbers of the RSE device item types).</summary>
        public int DeviceItemType { get; set; }

        /// <summary>The diagnosis keywords of the node (the kinds of diagnosis it reports).</summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<DiagnosticKeyword> DiagnosticKeyword { get; set; }
    }
}
