namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// None is -1, so the first real section, Systemdiagnose, gets the value 0.
    /// </summary>
    public enum RseSection
    {
        None = -1,
        Systemdiagnose,
        Allgemein,
        Meldungseinstellungen,
        Diagnoseunterstuetzung,
        Systemdiagnosebausteine
    }
}
