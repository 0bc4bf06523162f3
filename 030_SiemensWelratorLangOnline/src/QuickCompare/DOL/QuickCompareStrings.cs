namespace Siemens.Welrator.Lang.Online.QuickCompare.DOL
{
    /// <summary>
    /// Utility class for Simatic Project Analyzers
    /// </summary>
    internal static class QuickCompareStrings
    {
        /// <summary>
        /// Component Name
        /// </summary>
        public const string QuickCompareComponentName = "Standard PLC Program";

        /// <summary>
        /// Download Guid
        /// </summary>
        public const string DownloadGuidFingerprintDataItemType = "DownloadId";

        /// <summary>
        /// ChangeCounterPersistent
        /// </summary>
        public const string ChangeCounterPersistentFingerprintDataItemType = "ChangeCounterPersistent";

        /// <summary>
        /// ChangeCounterRetain
        /// </summary>
        public const string ChangeCounterRetainFingerprintDataItemType = "ChangeCounterRetain";
    }
}
