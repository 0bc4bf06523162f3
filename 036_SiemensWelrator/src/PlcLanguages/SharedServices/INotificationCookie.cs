namespace Siemens.Welrator.PlcLanguages.SharedServices
{
    /// <summary>
    /// Identifies one subscription of a notification service: a value unique at its owner, and the owner
    /// that handed it out (see CheckConsequenceNotificationService).
    /// </summary>
    public interface INotificationCookie : System.IDisposable
    {
        uint CookieValue { get; }

        INotificationCookieOwner CookieOwner { get; }
    }
}
