namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The switch of the PLC languages (named by Monitoring, Switch).
    /// </summary>
    public interface ISwitch
    {
        bool Enabled { get; }
        void SwitchOn();
        void Disable();
        void SwitchOff();
        void Enable();
        bool IsActive { get; }
    }
}
