namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    internal static class MemberIDs
    {
        /// <summary>
        /// Root, InvalidMember and NoOverlayMember all equal 0, so an id of 0 alone cannot tell the
        /// root from an invalid or absent member.
        /// </summary>
        public const uint Root = 0;
        public const uint InputSection = 2;
        public const uint OutputSection = 3;
        public const uint InOutSection = 4;
        public const uint StaticSection = 5;
        public const uint TempSection = 6;
        public const uint ReturnSection = 7;
        public const uint ConstantSection = 8;
        public const uint InvalidMember = 0;
        public const uint NoOverlayMember = 0;
        public const uint ClientError = 20; // Client error IDs of type 'uint' start at 20 (here for clarification only.
        public const uint ArrayDimensionId = 48;
        public const uint Base = 49;
        public const uint StartOfMembers = Base; // first id that will be used for standard members
    }
}
