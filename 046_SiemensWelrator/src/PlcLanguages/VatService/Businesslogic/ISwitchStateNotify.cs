namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The switch state notify of the PLC languages (implemented by SwitchStateNotifcation).
    /// </summary>
    public interface ISwitchStateNotify
    {
        void Enabled();
    }
}
