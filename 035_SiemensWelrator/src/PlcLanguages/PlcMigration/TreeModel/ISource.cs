using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{ 
   /// <summary>
   /// Model definition for legacy source instructions.
   /// </summary>
    [PublicUse]
    public interface ISource
    {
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
        /// Provides a string that identifies the id of the analysis logic that should work with the source instruction.
        /// </summary>
        string AnalyzerLogicId { get; }

        /// <summary>
        /// Provides a string that identifies the id of the preparation logic that should work with the source instruction.
        /// </summary>
        string PreparationLogicId { get; }

        /// <summary>
        /// Provides a collection of target instruction hints.
        /// </summary>
        List<ITarget> Targets { get; }

        /// <summary>
        /// Gets the template categories.
        /// </summary>
        ITemplateCategory TemplateCategories { get; }
    }
}
