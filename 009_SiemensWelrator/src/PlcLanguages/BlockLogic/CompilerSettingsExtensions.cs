namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A block's compiler settings as the text they are kept in (as the block's XML export writes them and its import reads
    /// them), for the property that shows and sets them.
    /// </summary>
    internal static class CompilerSettingsExtensions
    {
        /// <summary>The settings' text; null where the block keeps none.</summary>
        public static string ExportCompilerSettings(this IBlock block)
        {
            return (block.GetCompilerSettings() as CompilerSettingsContainer)?.Read();
        }

        /// <summary>Keeps the text as the block's settings.</summary>
        public static void ImportCompilerSettings(IBlock block, string settings)
        {
            (block.GetCompilerSettings() as CompilerSettingsContainer)?.Store(settings);
        }
    }
}
