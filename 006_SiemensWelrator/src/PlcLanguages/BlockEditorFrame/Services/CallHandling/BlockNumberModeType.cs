/*
 * Public three-valued mode; Undef at 0 is the default, apart from Automatic and Manual.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    public enum BlockNumberModeType
    {
        Undef,
        Automatic,
        Manual
    }
}
