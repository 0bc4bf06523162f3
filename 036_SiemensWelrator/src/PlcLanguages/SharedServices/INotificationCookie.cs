namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// The notification cookie of the PLC languages (named by CheckConsequenceNotificationService, CheckConsequenceSubscription, ICheckConsequenceNotificationService).
    /// </summary>
    public interface INotificationCookie
    {
    }
}
