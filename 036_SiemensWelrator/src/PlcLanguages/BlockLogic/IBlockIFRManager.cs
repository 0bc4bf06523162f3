namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block ifrmanager of the PLC languages (named by ForegroundSimaticBlockCompilerBase, SimaticBlockCompilerBase).
    /// </summary>
    public interface IBlockIFRManager
    {
    }
}
