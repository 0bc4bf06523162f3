namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// File extensions without the dot.
    /// </summary>
    internal static class ExternalSourceFileExtensions
    {
        public const string AWL = "awl";
        public const string BRIVOBEX = "brivobex";
        public const string DB = "db";
        public const string UDT = "udt";
        /// <summary>
        /// Same value as BRIVOBEX, so an extension alone cannot tell a class source from an BRIVOBEX source.
        /// </summary>
        public const string CLASS = "brivobex";
    }
}
