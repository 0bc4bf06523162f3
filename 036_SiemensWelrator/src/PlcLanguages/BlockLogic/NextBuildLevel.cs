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
        // Members the PLC languages name that this copy lacked. BUILD and RebuildIfNotForceDeepCheck are the level from which
        // on the two makes force a full rebuild (RebuildAll, as CrossUnit below); Level4 and S7_1200_RuntimeFramework are the
        // level the two copies of CheckRepairOffsetsHighLevel read as "opened after migration" (RebuildAfterPlcMigration, 4).
        // The others follow the last one.
        BUILD = RebuildAll,
        DOWNLOAD = 7,
        FirstCompile = 8,
        Forced = 9,
        GenerateInstanceDbAndRebuild = 10,
        Level4 = RebuildAfterPlcMigration,
        Offline = 12,
        RebuildIfNotForceDeepCheck = RebuildAll,
        S7_1200_RuntimeFramework = RebuildAfterPlcMigration,
        RecreateProxies = 15,
        // The level from which on the declaration counts a build as a full rebuild (its NeedsRebuildAll): RebuildAll.
        CrossUnit = RebuildAll,
        // The level from which on the make builds no interface dependencies (only compared): the next free value.
        Release = 16,
    }
}
