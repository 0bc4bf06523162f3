namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// The notification cookie owner of the PLC languages (named by CheckConsequenceNotificationService).
    /// </summary>
    public interface INotificationCookieOwner
    {
    }
}
