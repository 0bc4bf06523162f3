namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The cem monitoring service access of the PLC languages (named by CemMonitoringService, ICemMonitoringService).
    /// </summary>
    public interface ICemMonitoringServiceAccess
    {
    }
}
