/*
 * Declares five lexing contexts, from Outside at 0 to ActualParameter at 4.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal enum ParserLexingContext
    {
        Outside=0,
        Declaration,
        Body,
        Component,
        ActualParameter
    }
}
