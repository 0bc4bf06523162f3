namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport
{
    /// <summary>
    /// The selected obattribute values its users tell apart.
    /// </summary>
    public enum SelectedOBAttribute
    {
        ApplicationCycle,
        ApplicationIOsystem,
        ApplicationDelayTime,
        Name
    }
}
