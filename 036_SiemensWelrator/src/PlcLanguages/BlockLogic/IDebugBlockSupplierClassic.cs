namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Debug supplier for classic blocks, with per-network address data.
    /// </summary>
    public interface IDebugBlockSupplierClassic : IDebugBlockSupplier
    {
        /// <summary>
        /// Reset all the values that were added on lack of previous instance of debugBlockSupplier
        /// and listLength values needs to be recalculated.
        /// </summary>
        void Reset();

        /// <summary>
        /// Saves the collected debug data as an XML string.
        /// </summary>
        string WriteXml();

        #region Method for classic debug blocks only

        /// <summary>
        /// Sets every value of network netIndex at once; the single Append methods below set one
        /// field each.
        /// </summary>
        void AppendNetwork(int netIndex, int netRefId, long beginSAC, long endSAC, long length);
        void AppendNetworkBeginSAC(int netIndex, long beginSAC);
        void AppendNetworkEndSAC(int netIndex, long endSAC);
        void AppendNetworkLength(int netIndex, long length);
        void AppendNetworkRefId(int netIndex, int netRefId);
        
        /// <summary>
        /// Stored settings can be read back with GetSavedCompilerSettings.
        /// </summary>
        void AppendCompilerSettings(string compilerSettings);
        string GetSavedCompilerSettings();
        #endregion
    }
}
