namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Constants needed in XmlInterface
    /// </summary>
    internal static class XmlPartConstants
    {
        /// <summary>
        /// Member ids start at 50. BaseMemberIDstr "49" is one below that start.
        /// </summary>
        public const int StartOfMemberID = 50;
        // Prefix for LID attribute
        public const string BaseMemberIDstr = "49";
        // Prefix for SDAT attribute
        public const int OriginalDataOffset = 10;
        /// <summary>
        /// A local id of 0 is invalid. Valid local ids start at 8, which is also the base member's
        /// local id.
        /// </summary>
        public const uint InvalidLID = 0;
        public const int StartLID = 8;
        public const int BaseMemberLocalId = 8;

        public const string UniqueNamePrefix = "Element";
    }
}
