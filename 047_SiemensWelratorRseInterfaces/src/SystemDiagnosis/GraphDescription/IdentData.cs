namespace Siemens.Welrator.SystemDiagnosis.GraphDescription
{
    /// <summary>The identification of a node of the system diagnosis graph.</summary>
    public class IdentData
    {
        public string ShortName { get; set; }

        public string OrderId { get; set; }

        /// <summary>The number of channels the node reports diagnosis for.</summary>
        public byte MaxChannelDiagnostics { get; set; }

        /// <summary>The node's software revision (version in the third byte, then sub-version and revision).</summary>
        public uint SoftwareRevision { get; set; }

        /// <summary>Which parts of the software revision are valid.</summary>
        public uint SoftwareRevisionMask { get; set; }
    }
}
