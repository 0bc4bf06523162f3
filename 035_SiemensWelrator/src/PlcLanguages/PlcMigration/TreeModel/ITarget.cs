using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{
    /// <summary>
    /// Model definition for s7 1200 target instructions.
    /// </summary>
    [PublicUse]
    public interface ITarget
    {
        /// <summary>
        /// Provides the scope of the target instruction.
        /// </summary>
        string Scope { get; }

        /// <summary>
        /// Provides the guid that identifies the type.
        /// Block instructions have -1 or 0 as type guid.
        /// </summary>
        Guid TypeGuid { get; }

        /// <summary>
        /// Provides the name of the source instruction.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Provides the version that is restricted by the source instruction.
        /// </summary>
        IMigrationVersion Version { get; }

        /// <summary>
        /// Provides a migration template hint for the instruction.
        /// </summary>
        IMigrationTemplate MigrationTemplate { get; }

        /// <summary>
        /// Provides a string that identifies the id of the preparation logic that should work with the target instruction.
        /// </summary>
        string PreparationLogicId { get; set; }

        /// <summary>
        /// Gets the template categories.
        /// </summary>
        ITemplateCategory TemplateCategories { get; }
   }
}
