namespace Siemens.Welrator.PlcLanguages.Online
{
    /// <summary>
    /// The notification publisher of the PLC languages (named by IUploadNotificationPublisher).
    /// </summary>
    public interface INotificationPublisher
    {
    }
}
