namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The folder copy hook of the PLC languages (named by IFolderHookFactory).
    /// </summary>
    public interface IFolderCopyHook
    {
    }
}
