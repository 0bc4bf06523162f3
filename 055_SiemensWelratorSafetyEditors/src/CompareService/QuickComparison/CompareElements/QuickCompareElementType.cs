/*
 * Lists three quick compare element kinds: password, plus program and classic program.
 */
namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    internal enum QuickCompareElementType
    {
        Password,
        PlusProgram,
        ClassicProgram,
    }
}
