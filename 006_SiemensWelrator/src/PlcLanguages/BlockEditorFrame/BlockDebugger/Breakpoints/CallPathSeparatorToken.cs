/*
 * Marks the "->" text between two locations and carries no extra data.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal class CallPathSeparatorToken : CallPathToken {}
}
