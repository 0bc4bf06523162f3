namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings
{
    /// <summary>
    /// The id the general font settings DLC is registered under, named like the editor frame's other service DLCs
    /// (its users resolve it by its interface).
    /// </summary>
    internal static class GeneralFontSettingsIds
    {
        public const string Id = "Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.GeneralFontSettings.GeneralFontSettings";
    }
}
