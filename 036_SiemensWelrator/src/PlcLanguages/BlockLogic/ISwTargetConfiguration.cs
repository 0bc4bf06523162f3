namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The sw target configuration of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public interface ISwTargetConfiguration
    {
    }
}
