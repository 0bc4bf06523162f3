using System.Diagnostics.Tracing;

namespace Siemens.Welrator.Lang.Telemetry.DOLInternal.Data
{
    /// <summary>
    /// Data about number of blocks and their type per project
    /// </summary>
    [EventData]
    public struct BlockInfo
    {
        /// <summary>
        /// The type of the block, e.g. FB
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The programming language, e.g. LAD
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Number of occurences of the block type
        /// </summary>
        public int Count { get; set; }
    }
}
