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
        Systemdiagnosebausteine,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        Blocks = 5,
        Compilation = 6,
        DiagnosticStatusDB = 7,
        LastValidRseSection = 8,
        No = 9,
        RseValidationSection = 10,
    }
}
