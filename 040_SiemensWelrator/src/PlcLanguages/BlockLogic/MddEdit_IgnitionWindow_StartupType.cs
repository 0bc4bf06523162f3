namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The startup the ignition window of a classic CPU uses, as its edit attributes (MDD) give it:
    /// cold restart or restart.
    /// </summary>
    public enum MddEdit_IgnitionWindow_StartupType
    {
        Restart,
        ColdRestart
    }
}
