namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Feedback service name and message ids used for import and export errors.
    /// </summary>
    internal static class ExternalSourceConstants 
    {
        #region Public Fields

        /// <summary>
        /// Name of the feedback openness service name
        /// </summary>
        public const string s_FeedbackOpennessName = "FeedbackOpenness";

        /// <summary>
        /// Message Id for failed import, 
        /// TIA Openness error number = 1453
        /// </summary>
        public const string s_ImportOfObjectFailed = "Openness_FeedBack_ImportOfObjectFailed";

        /// <summary>
        /// File Not Exist
        /// TIA Openness error number = 1404
        /// </summary>
        public const string s_FileNotExist = "Openness_FeedBack_FileNotExist";

        /// <summary>
        /// Not Supported extension
        /// </summary>
        public const string s_ExtensionNotSupported = "Openness_FeedBack_ExtensionNotSupported";

        /// <summary>
        /// Name Not Unique
        /// </summary>
        public const string s_NameIsNotUnique = "Openness_FeedBack_NameIsNotUnique";

        /// <summary>
        /// Not Supported by current version
        /// </summary>
        public const string s_NotSupportedByCurrentVersion = "Openness_FeedBack_NotSupportedByCurrentVersion";

        #endregion Public Fields
    }
}
