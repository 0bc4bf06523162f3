using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{ 
    /// <summary>
    /// Encapsulates a S7 version information that is needed to map legacy solutions
    /// to new ones.
    /// </summary>
    [PublicUse]
    public interface IMigrationVersion
    {
        /// <summary>
        /// Provides the minor version of the target data structures that defines the boundary of the template.
        /// </summary>
        int Minor { get; }

        /// <summary>
        /// Provides the major version of the target data structures that defines the boundary of the template.
        /// </summary>
        int Major { get; }
    }
}
