using System;
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// The work memory size of a block.
    /// </summary>
    public struct WorkMemorySize
    {
        /// <summary>
        /// True if this is a low latency memory
        /// </summary>
        public Boolean IsLowLatencyMemory { get; set; }
        /// <summary>
        /// The memory size of the block.
        /// </summary>
        public UInt32 BlockWorkMemorySize { get; set; }
    }
}
