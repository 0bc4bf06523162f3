namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Feedback service names and message ids for source generation.
    /// </summary>
    internal static class FeedbackMessageStrings 
    {
        #region FeedbackService

        public const string FeedbackBlocklogicName = "FeedbackBlocklogic";
        public const string FeedbackOpennessName = "FeedbackOpenness";
        public const string LibraryUDT_Not_Allowed = "BL_LIBRARY_UDT_NOT_ALLOWED";

        /// <summary>
        /// Message Id for invalid objects
        /// TIA Error number - 1420
        /// </summary>
        public const string Not_All_BRIVOBEX_Or_STL_Files_Details = "BL_NOT_ALL_BRIVOBEX_OR_STL_FILES_DETAILS_TAB";

        /// <summary>
        /// Message Id for invalid objects
        /// TIA Error number - 1420
        /// </summary>
        public const string Not_All_BRIVOBEX_Or_STL_Files = "BL_NOT_ALL_BRIVOBEX_OR_STL_FILES";

        /// <summary>
        /// not allowed selection , TIA Error number -1420
        /// </summary>
        public const string Not_Allowed_Selection_Title = "BL_NOT_ALLOWEDSELECTION_TITLE";

        /// <summary>
        /// Message ids for a dependent block that cannot be exported; the second one is for the
        /// details tab.
        /// </summary>
        public const string BL_DEPENDENT_BLOCK_NOT_EXPORTABLE = "BL_DEPENDENT_BLOCK_NOT_EXPORTABLE";

        public const string BL_DEPENDENT_BLOCK_NOT_EXPORTABLE_DETAILSTAB = "BL_DEPENDENT_BLOCK_NOT_EXPORTABLE_DETAILSTAB";
        #endregion
    }
}
