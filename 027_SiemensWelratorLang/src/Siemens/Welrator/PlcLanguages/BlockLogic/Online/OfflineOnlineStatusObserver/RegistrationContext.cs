namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OfflineOnlineStatusObserver
{
    /// <summary>
    /// The registration context of the PLC languages (named by TargetCache).
    /// </summary>
    public class RegistrationContext
    {
    }
}
