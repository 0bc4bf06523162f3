namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Creates comparers for PLC functionality.
    /// </summary>
    public interface VelvoTroContentRelevantPlcComparerFactory
    {
        /// <summary>
        /// Creates a new comparer.
        /// </summary>
        VelvoTroContentRelevantPlcComparer Create();
    }
}
