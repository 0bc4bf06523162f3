/*
 * Two-valued public switch; Sensitive is 0 and therefore the default value.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework
{
    public enum CaseSensitivity
    {
        Sensitive,
        Insensitive
    }
}
