namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region HierarchyLevel
    public enum HierarchyLevel
    {
        /// <summary>
        /// Negative values are the unknown and empty levels; real levels start at 0 for the
        /// controller.
        /// </summary>
        cLevelUnknown = -2,
        LevelEmpty = -1,
        LevelController = 0,
        LevelStation = 1,
        LevelModul = 2,
        LevelSubModul = 3,
        LevelMasterSystem = 4
    }
    #endregion
}
