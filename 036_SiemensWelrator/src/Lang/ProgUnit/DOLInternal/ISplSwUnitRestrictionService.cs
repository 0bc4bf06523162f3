using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
    /// <summary>
    /// Decides which languages, code elements and memory areas a SW-Unit is allowed to contain.
    /// </summary>
    public interface ISplSwUnitRestrictionService
    {        /// <summary>
        /// States if the programming language is supported to be hosted in a SW-Unit.
        /// </summary>
        /// <param name="codeElement">The code element which programming language will be to is beeing asked.</param>
        /// <param name="language">The programming language to be asked.</param>
        bool IsProgrammingLanguageSupported(ISplSwUnitCodeElement codeElement, ProgrammingLanguage language);

        /// <summary>
        /// Checks if the given unit code element is supported by the target SW-Unit.
        /// </summary>
        /// <param name="codeElement">The code element which intend to move.</param>
        /// <param name="targetUnit">The SW-Unit where the code element wants to move to.</param>
        bool IsUnitCodeElementSupported(ISplSwUnitCodeElement codeElement, ISplSwUnit targetUnit);

        /// <summary>
        /// Checks if the given memory area like "M" or "I" is forbidden to use in a SwUnit code.
        /// </summary>
        /// <returns>True if supported, else false.</returns>
        bool IsAddressRangeSupported(IBLTag tag);
    }
}
