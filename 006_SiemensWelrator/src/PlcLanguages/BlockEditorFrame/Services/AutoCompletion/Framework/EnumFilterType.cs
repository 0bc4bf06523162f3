/*
 * Four match kinds numbered 0 to 3; ExactMatch, not None, is the default value 0.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public enum EnumFilterType
    {
        ExactMatch,
        StartsWith,
        Contains,
        None
    }
}
