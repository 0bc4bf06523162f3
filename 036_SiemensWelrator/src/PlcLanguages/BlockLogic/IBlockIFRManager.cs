namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block ifrmanager of the PLC languages (named by ForegroundSimaticBlockCompilerBase, SimaticBlockCompilerBase).
    /// </summary>
    public interface IBlockIFRManager
    {
        /// <summary>The block's debug information (its IFR) as XML.</summary>
        bool GetIFR(out string blockDebugInfoXml);

        /// <summary>Sets the block's debug information (its IFR) from XML.</summary>
        bool SetIFR(string blockDebugInfoXml);
    }
}
