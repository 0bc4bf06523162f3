namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The switch state notifcation of the PLC languages (implemented by SwitchStateNotifcation).
    /// </summary>
    internal interface ISwitchStateNotifcation
    {
        event SwitchStateChanged Changed;
    }
}
