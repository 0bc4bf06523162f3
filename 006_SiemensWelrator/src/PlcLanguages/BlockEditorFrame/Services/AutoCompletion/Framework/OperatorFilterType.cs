/*
 * Internal operator kinds numbered 0 to 2, with Not as the default value.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    internal enum OperatorFilterType
    {
        Not,
        And,
        Or
    }
}
