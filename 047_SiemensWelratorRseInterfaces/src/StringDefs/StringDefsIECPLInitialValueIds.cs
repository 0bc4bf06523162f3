namespace Siemens.Welrator.Rse.Interfaces.StringDefs
{
    /// <summary>
    /// Contains string definitions for IEC-blocks header defaults
    /// </summary>
    public static class StringDefsIECPLInitialValueIds
    {
        /// <summary>
        /// Title
        /// </summary>
        public const string Title = "Title";

        /// <summary>
        /// Comment / Block description. Describes the block
        /// </summary>
        public const string Comment = "Comment";

        /// <summary>
        /// Family
        /// </summary>
        public const string HeaderFamily = "HeaderFamily";

        /// <summary>
        /// Author
        /// </summary>
        public const string HeaderAuthor = "HeaderAuthor";
    }
}
