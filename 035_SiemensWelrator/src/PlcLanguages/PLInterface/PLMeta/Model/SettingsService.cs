namespace Siemens.Welrator.PlcLanguages.PLInterface.PLMeta.Model
{
    /// <summary>
    /// The settings service of the PLC languages (named by BreakpointLogic).
    /// </summary>
    public class SettingsService
    {
    }
}
