using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface for checking for all supported programming languages.
    /// </summary>
    [PublicUse]
    public interface IProgrammingLanguageSupport
    {
        /// <summary>
        /// Is the programming language supported by the target?
        /// </summary>
        /// <param name="controllerTarget">Target which should be checked</param>
        /// <param name="programmingLanguage">Programming language to be checked</param>
        /// <param name="blockType">The block type which is used</param>
        /// <param name="typePostfix">Postfix for user types. null/empty for standard and "_safety"/"_s" for safety default.</param>
        bool IsLangugageSupported(ICoreObject controllerTarget, ProgrammingLanguage programmingLanguage, BlockClass blockType, string typePostfix);
    }
}
