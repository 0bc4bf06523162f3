using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
    /// <summary>
    /// Encapsulate check and repair logic for ICompileUnit targets.
    /// This interface will be resolved via dictionary helper class, resolving logic based on the compile unit language property
    /// </summary>
    internal interface ICompileUnitCheck
    {
        /// <summary>
        /// returns the supported languages of this compile unit
        /// </summary>
        IEnumerable<ProgrammingLanguage> Languages { get; }

        /// <summary>
        /// Run check and repair on the referenced compile unit
        /// </summary>
        CheckResult CheckCompileUnit(ICompileUnit compileUnit);
    }
}
