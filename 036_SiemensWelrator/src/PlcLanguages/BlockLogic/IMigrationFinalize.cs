using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides functionality to finalize a migration in memory, before it is persisted
    /// </summary>
    public interface IMigrationFinalize
    {
        /// <summary>
        /// Processes the migrated blocks.
        /// </summary>
        void Process(IList<IBlock> migratedBlocks);
    }
}
