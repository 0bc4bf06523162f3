namespace Siemens.Welrator.Lang.Globalization
{
    /// <summary>
    /// Characters with a fixed meaning in names and paths (the dot joins the parts of a qualified name).
    /// </summary>
    internal static class SpecialChars
    {
        public const char Dot = '.';
    }
}
