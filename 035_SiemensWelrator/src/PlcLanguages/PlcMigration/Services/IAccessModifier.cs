using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration.Services
{
    /// <summary>
    /// Access modifier change absolute access operands into symbolic ones and vice versa.
    /// </summary>
    [PublicUse]
    public interface IAccessModifier
    {
        /// <summary>
        /// Check if the access modifier is responsible for a given language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>True if the access modifier is responsible, false otherwise.</returns>
        bool IsReponsibleForLanguage(ProgrammingLanguage language);

        /// <summary>
        /// Changes the given address in the compileUnit according to the providers 
        /// verdict.
        /// </summary>
        /// <param name="compileUnit">The compile unit that holds the instructions.</param>
        /// <param name="locationsToModify">An unassorted list of access locations to be changed.</param>
        void Modify(ICompileUnit compileUnit, IEnumerable<IAccessLocation> locationsToModify);
    }
}
