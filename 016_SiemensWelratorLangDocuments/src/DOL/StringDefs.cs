namespace Siemens.Welrator.Lang.Documents.DOL
{
    using Siemens.Automation.ComponentContracts;

    /// <summary>
    /// Class to maintain constants in the string definitions.
    /// </summary>
    [PublicUse]
    public static class StringDefs
    {
        /// <summary>
        /// Attribute names for the block title and comment texts.
        /// </summary>
        public const string BlockTitle = "S7_BlockTitle";

        public const string BlockComment = "S7_BlockComment";
    }
}
