namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// A service that hands out notification cookies and takes back only its own (implemented by
    /// CheckConsequenceNotificationService).
    /// </summary>
    public interface INotificationCookieOwner
    {
    }
}
