namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.NewSystemPages.Telemetry
{
    /// <summary>
    /// Logs the changes to a CPU's web server settings, with the CPU's order number and ids and where
    /// the change came from.
    /// </summary>
    internal interface IWebserverSettingsLogger
    {
        void SystemWebPageEnabledStatus(string status, string orderNumber, string cpuId, string projectId, string source);

        void DefaultWebApplication(string webApplicationName, string orderNumber, string cpuId, string projectId, string source);
    }
}
