using Siemens.Welrator.Lang.Common.Notification.CoreObject;

namespace Siemens.Welrator.Lang.Notification
{
    /// <summary>
    /// A subscription to the creation or deletion of instruction proxies: chosen with NotifyCreation or
    /// NotifyDeletion, then subscribed with a callback and unsubscribed again.
    /// </summary>
    public interface IInstructionProxySubscription
    {
        IInstructionProxySubscription NotifyCreation();

        IInstructionProxySubscription NotifyDeletion();

        void Subscribe(System.Action<ICoreObjectNotifications> callback);

        void Unsubscribe();
    }
}
