namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block ifrmanager of the PLC languages (named by ForegroundSimaticBlockCompilerBase, SimaticBlockCompilerBase).
    /// </summary>
    public interface IBlockIFRManager
    {
        /// <summary>The debug information (IFR) of the attached block as XML; false where there is none.</summary>
        bool GetIFR(out string blockDebugInfoXml);

        /// <summary>Sets the debug information (IFR) of the attached block from XML; false where it is refused.</summary>
        bool SetIFR(string blockDebugInfoXml);
    }
}
