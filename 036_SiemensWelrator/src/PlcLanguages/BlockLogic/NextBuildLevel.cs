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

        RebuildAfterObfuscation = 5
    }
}
