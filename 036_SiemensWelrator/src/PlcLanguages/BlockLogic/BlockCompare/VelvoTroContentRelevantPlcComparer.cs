namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// Interface that provides comparison methods related to PLC functionality.
    /// </summary>
    public interface VelvoTroContentRelevantPlcComparer
    {
        /// <summary>
        /// returns whether the online project version is supported or not . 
        /// Online project version is not supported when project content is opened in previous TIA version. 
        /// </summary>
        bool IsOnlineProjectVersionSupported(IIECPLCompareResult compareResult);

        /// <summary>
        /// returns whether the read protection is set in online project.
        ///
        /// Hardware configuration with read protection means the online project has read protection enabled /  configured for active CPU.
        /// SPL ignores read protection when reading hardware configuration. The Hardware configuration read from buffer is returned independent from 
        /// the read protection settings of the online project.  
        /// </summary>
        bool IsOnlineReadProtected(IIECPLCompareResult compareResult);

        /// <summary>
        /// returns whether the online and offline cultures are equal or not
        /// </summary>
        bool AreCulturesEqual(IIECPLCompareResult compareResult);

        /// <summary>
        /// Reset all info caches.
        /// </summary>
        void Reset();
    }
}
