namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The sw target info of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public interface ISwTargetInfo
    {
    }
}
