namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{   
    /// <summary>
    /// Known values of the S7_HiddenAssignment attribute.
    /// </summary>
    public static class S7_HiddenAssignment
    {
        /// <summary>
        /// The corresponding parameter field of the symbol is always visible.
        /// </summary>
        public const string Show = "Show";

        /// <summary>
        /// The corresponding parameter field of the symbol is never visible.
        /// </summary>
        public const string Hide = "Hide";

        /// <summary>
        /// The corresponding parameter field of the symbol is only visible if a value is assigned to it.
        /// </summary>
        public const string HideIfNoParamAssigned = "HideIfNoParamAssigned";
    }
}
