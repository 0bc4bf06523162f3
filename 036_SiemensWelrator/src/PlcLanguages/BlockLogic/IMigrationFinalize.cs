using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Provides functionality to finalize a migration in memory, before it is persisted (a DLC, loaded and unloaded
    /// by its service id)
    /// </summary>
    public interface IMigrationFinalize : Siemens.Automation.Basics.IDlc
    {
        /// <summary>
        /// Processes the migrated blocks.
        /// </summary>
        void Process(IList<IBlock> migratedBlocks);
    }
}
