/*
 * Hierarchy levels of hardware objects as plain codes, not flags: negative values mark unknown or
 * empty, and 0 to 4 run from controller through station, module and submodule to master system.
 */
namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region HierarchyLevel
    public enum HierarchyLevel
    {
        cLevelUnknown = -2,
        LevelEmpty = -1,
        LevelController = 0,
        LevelStation = 1,
        LevelModul = 2,
        LevelSubModul = 3,
        LevelMasterSystem = 4,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Communication = 5,
        /// <summary>
        /// Station at 21 and LevelStation at 1 are distinct values, as are Module at 12 and
        /// LevelModul at 2, so one name never equals its counterpart.
        /// </summary>
        Decentral = 6,
        DeepestLevel = 7,
        HIER_INT = 8,
        Hierarchy3 = 9,
        Master = 10,
        ModManual = 11,
        Module = 12,
        NotInitialized = 13,
        PRODUCT = 14,
        RSE_HIERARCHY_LEVEL_1 = 15,
        RSE_HIERARCHY_LEVEL_2 = 16,
        RSE_HIERARCHY_LEVEL_3 = 17,
        Rack = 18,
        Slave = 19,
        Slot = 20,
        Station = 21,
        Submodule = 22,
        Subnetwork = 23,
        eBusUnit = 24,
        eModul = 25,
        eSlave = 26,
        Adapter = 27,
        ECAddress = 28,
        FHCAddress = 29,
        HardwareConfigDevice = 30,
        Undefined = 31,
    }
    #endregion
}
