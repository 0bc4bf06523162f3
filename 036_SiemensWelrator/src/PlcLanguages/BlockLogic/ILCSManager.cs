namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The lcsmanager of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public interface ILCSManager
    {
    }
}
