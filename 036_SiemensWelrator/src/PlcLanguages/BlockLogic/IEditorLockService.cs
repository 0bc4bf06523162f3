namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The editor lock service of the PLC languages (named by LcsResourceManager.SortOut).
    /// </summary>
    public interface IEditorLockService
    {
    }
}
