using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The cross-reference access kind of an interface section, on the section (handed on to <see cref="ParserUtilities"/>).
    /// </summary>
    internal static class SectionAccessKindExtensions
    {
        internal static CrossRefAccessKind GetParameterAccessKind(this Section assignedToSection) => ParserUtilities.GetParameterAccessKind(assignedToSection);
    }
}
