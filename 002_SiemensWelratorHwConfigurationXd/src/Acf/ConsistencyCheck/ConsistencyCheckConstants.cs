namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ConsistencyCheck
{
    /// <summary>
    /// Constants for consistency checks
    /// </summary>
    internal static class ConsistencyCheckConstants
    {
        /// <summary>
        /// Not allowed subtype warning
        /// </summary>
        public const string NotAllowedSubtypeConsistencyWarning = "NotAllowedSubtypeConsistencyWarning";

        /// <summary>
        /// Not allowed subtype error
        /// </summary>
        public const string NotAllowedSubtypeConsistencyError = "NotAllowedSubtypeConsistencyError";

        /// <summary>
        /// Error message for a not allowed module
        /// </summary>
        public const string ErrorMessage = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_S71500";

        /// <summary>
        /// Warning message for a not allowed module
        /// </summary>
        public const string WarningMessage = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_WARNING_S71500";

        /// <summary>
        /// Error message for a not allowed module in a redundant device
        /// </summary>
        public const string ErrorMessageRedundantDevice = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_S71500RH";

        /// <summary>
        /// Error message for a not allowed module with S7-1200 G2
        /// </summary>
        public const string NotAllowedModulePluggedWith1200G2ErrorMessage = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_S71200G2";

        /// <summary>
        /// Warning message for a not allowed module with S7-1200 G2
        /// </summary>
        public const string NotAllowedModulePluggedWith1200G2WarningMessage = "CC_NOT_ALLOWED_WHEN_MODULE_WITH_PLUGGED_WITH_S71200G2_WARNING";
    }
}
