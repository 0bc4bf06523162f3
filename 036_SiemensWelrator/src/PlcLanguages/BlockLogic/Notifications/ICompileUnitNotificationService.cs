namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    /// <summary>
    /// The compile unit notification service of the PLC languages (named by CompileUnitNotificationService).
    /// </summary>
    public interface ICompileUnitNotificationService
    {
    }
}
