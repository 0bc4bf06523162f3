namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime
{
    /// <summary>
    /// Monitors the values of a block in the PLC (handed out by IDebuggingServices.GetMonitoringService).
    /// </summary>
    public interface IMonitoringService
    {
        /// <summary>Brings the values appended to the monitoring up to date.</summary>
        void UpdateAppendedValues();
    }
}
