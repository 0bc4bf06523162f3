using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Provides snapshots of the contained blocks.
    /// </summary>
    public interface IProvideFBlocksSnapshot
    {
        /// <summary>
        /// Returns snapshots, so you can add or remove blocks while looping over them.
        /// </summary>
        IEnumerable<IFBlock> AllFBlocksSnapshot { get; }

        /// <summary>
        /// Covers every offline block, not just safety blocks.
        /// </summary>
        IEnumerable<IOfflineBlockBase> AllBlocksSnapshot { get; }
    }
}
