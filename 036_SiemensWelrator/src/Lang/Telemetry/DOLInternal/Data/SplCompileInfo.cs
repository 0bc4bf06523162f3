using System.Diagnostics.Tracing;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal.Data
{
    /// <summary>
    /// Data about compile information per project
    /// </summary>
    [EventData]
    public struct SplCompileInfo
    {
        /// <summary>
        /// The name of telemetry event publishing
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Defines the build scope: ALL/CHANGED/CHOSEN/REFERENCES
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// Defines the build result: SUCCESS/ERRORS/WARNINGS/ABORTED
        /// </summary>
        public string CompileResult { get; set; }

        /// <summary>
        /// The type of the PLC
        /// </summary>
        public string PLCFamily { get; set; }

        /// <summary>
        /// Number of compiled blocks
        /// </summary>
        public int CompiledCodeBlocks { get; set; }

        /// <summary>
        /// Number of compiled data blocks
        /// </summary>
        public int CompiledDataBlocks { get; set; }

        /// <summary>
        /// Number of compiled UDTs
        /// </summary>
        public int CompiledUserDataTypes { get; set; }
    }
}
