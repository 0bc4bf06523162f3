namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver
{
    /// <summary>
    /// The command callback of the PLC languages (named by TargetCache).
    /// </summary>
    public delegate void CommandCallback();
}
