namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The job of the PLC languages (named by MonitoringExtensions).
    /// </summary>
    public interface IJob
    {
    }
}
