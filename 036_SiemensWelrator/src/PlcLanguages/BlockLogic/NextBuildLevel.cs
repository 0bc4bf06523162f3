namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public enum NextBuildLevel
    {
        /// <summary>
        /// None is zero, so it is the default for an unset level.
        /// </summary>
        None = 0,

        DeepCheckNeeded = 1,

        RecheckAll = 2,

        RebuildAll = 3,

        RebuildAfterPlcMigration = 4,

        RebuildAfterObfuscation = 5,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BUILD = 6,
        DOWNLOAD = 7,
        FirstCompile = 8,
        Forced = 9,
        GenerateInstanceDbAndRebuild = 10,
        Level4 = 11,
        Offline = 12,
        RebuildIfNotForceDeepCheck = 13,
        S7_1200_RuntimeFramework = 14,
        RecreateProxies = 15,
        // The level from which on the declaration counts a build as a full rebuild (its NeedsRebuildAll): RebuildAll.
        CrossUnit = RebuildAll,
    }
}
