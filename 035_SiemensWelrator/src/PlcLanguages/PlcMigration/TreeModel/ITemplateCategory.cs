using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.TreeModel
{
    /// <summary>
    /// Organization of template categories that can be referenced by
    /// source or target instructions.
    /// </summary>
    [PublicUse]
    public interface ITemplateCategory
    {
        /// <summary>
        /// Gets the categories.
        /// </summary>
        List<string> Categories { get; }
    }
}
