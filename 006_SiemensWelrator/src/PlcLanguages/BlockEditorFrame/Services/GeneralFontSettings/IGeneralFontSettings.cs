/*
 * Public font settings: the family as a string, taking a flag for showing an error message box,
 * and the size as an int.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings
{
    public interface IGeneralFontSettings
    {
        string GetFontFamily(bool showErrorMessageBox);
        int GetFontSize();
    }
}
