namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Separators the system folder service splits its folder and subtype identifiers at.
    /// </summary>
    internal static class IECPLInstructionUtilityUnit
    {
        public const char Semicolon = ';';
    }
}
