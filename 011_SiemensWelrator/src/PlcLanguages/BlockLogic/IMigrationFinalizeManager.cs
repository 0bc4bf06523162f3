using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Converts IBlocks and ObjectFrames to MigrationMaps and writes them to the migrationFrame in the end.
    /// </summary>
    internal interface IMigrationFinalizeManager
    {
        /// <summary>
        /// Adds a block under the given service id for the migration frame.
        /// </summary>
        void Add(String serviceId, IBlock block);
    }
}
