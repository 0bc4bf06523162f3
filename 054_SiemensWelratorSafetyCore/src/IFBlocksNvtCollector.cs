using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// This interface is to represent all necessary NVTs, which are used in the IFBlocks.
    /// </summary>
    public interface IFBlocksNvtCollector
    {
        /// <summary>
        /// Returns, if NVT is used in the IFBlocks
        /// </summary>
        bool IsNvtInFBlock();

        /// <summary>
        /// Returns the NVTs, which are used in the IFBlocks.
        /// </summary>
        IList<FailsafeNvtData> GetAllUsedNvts();
    }
}
