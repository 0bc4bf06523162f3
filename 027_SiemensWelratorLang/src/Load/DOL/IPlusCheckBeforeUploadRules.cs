namespace Siemens.Welrator.Lang.Load.DOL
{
    /// <summary>
    /// Is used as a collection of rules that <see cref="RuleChecker"/> can execute.
    /// Each method is a rule.
    /// </summary>
    internal interface IPlusCheckBeforeUploadRules
    {
        // Please keep the order of rules!

        /// <summary>
        /// Check online and project version compatibility.
        /// </summary>
        bool CheckOnlineAndProjectVersionCompatibility();
        /// <summary>
        /// Rules run in declaration order, so keep new rules in the right position.
        /// </summary>
        bool CheckMddServiceIsAvailable();
        bool CheckSoftwareUnitsFolderIsNotSelected();
        bool CheckAreBlocksToUploadSupported();
        bool CheckIsNoStationUpload();
        bool CheckIsNoCompleteUpload();
        bool CheckIsUnitUploadAllowed();
        bool CheckIsNoUnitUpload();
        bool CheckAreTagTablesSupported();
        /// <summary>
        /// Later rules rely on the load objects existing.
        /// </summary>
        bool CheckLoadObjectsExist();
        bool CheckBlockAndUdtNameConflict();
        bool CheckBlockUploadMode();
    }
}
