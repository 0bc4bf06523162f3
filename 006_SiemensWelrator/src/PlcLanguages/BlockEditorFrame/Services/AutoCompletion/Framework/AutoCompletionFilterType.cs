/*
 * Names four internal filter kinds numbered 0 to 3, so Operator is the default value.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal enum AutoCompletionFilterType
    {
        Operator,
        True,
        False,
        Complex
    }
}
