/*
 * Marks a run of spaces within a call path and carries no extra data.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal class CallPathWhitespaceToken : CallPathToken {}
}
