/*
 * Verbatim strings holding slash-separated setting paths for the current project and GUI language.
 */
namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    public static class StringDefsSettingsService
    {
        public const string EditingLanguage = @"_PREDEFINED/LANGUAGE/CURRENT_PROJECT_LANGUAGE";
        public const string GUILanguage = @"_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";
    }
}
