using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{
    /// <summary>
    /// A migration template refers to resolved migration target blocks on s7 1200.
    /// </summary>
    [PublicUse]
    public interface IMigrationTemplate
    {
        /// <summary>
        /// Property that provides a collection of name/version pairs
        /// that are reved for identification of multi instance parameter names
        /// to distinguish formal name access from indexed name access.
        /// (The name/version pairs are in the format used by OpnSystemTypeIdRegistry for name
        /// based type identification).
        /// </summary>
        IList<IMacroType> MacroTypes { get; }

        /// <summary>
        /// Provides the target instruction name.
        /// </summary>
        string TargetInstructionName { get; set; }

        /// <summary>
        /// Provides the help id.
        /// </summary>
        int HelpId { get; set; }

        /// <summary>
        /// Provides a resource id for resource dependent text.
        /// </summary>
        string ResourceId { get; set; }
    }
}
