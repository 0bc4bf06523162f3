using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Migration source repository service, to get supported source instructions.
    /// </summary>
    [PublicUse]
    public interface IMigrationSourcesRepository
    {
        /// <summary>
        /// Get a list of all migration instructions across all number of languages
        /// that represent migration sources.
        /// </summary>
        /// <returns>Collection of all SourceInstruction instances of all languages.</returns>
        ICollection<ISource> GetSourceInstructions();
    }
}
