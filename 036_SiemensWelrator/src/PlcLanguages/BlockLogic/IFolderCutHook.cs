namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The folder cut hook of the PLC languages (named by IFolderHookFactory).
    /// </summary>
    public interface IFolderCutHook
    {
    }
}
