namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The alarm supporting language module type values of the PLC languages, as AlarmSupportingLanguageModuleOpns name them.
    /// </summary>
    public enum AlarmSupportingLanguageModuleType
    {
        Interlock,
        Supervision
    }
}
