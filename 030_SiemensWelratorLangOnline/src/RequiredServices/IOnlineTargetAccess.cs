using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// Associated object for an subscription to a generic connection object.
    /// </summary>
    internal interface IOnlineSubscription
    {
        /// <summary>
        /// Gets RID of the associated subscription.
        /// </summary>
        uint Rid { get; }
    }
   
    /// <summary>
    /// Provides online target specific operations.
    /// </summary>
    internal interface IOnlineTargetAccess
    {
        /// <summary>
        /// Subscribes to content changes at the given online target controlled by this instance. The subscription operation is executed asynchronously.
        /// </summary>
        /// <param name="connection">The connection associated with the online target.</param>
        /// <param name="subscribingFinishedCallback">A callback informing about the subscribing process result.</param>
        /// <param name="contentChangedCallback">A callback to be invoked whenever a content changes occurs. The notification is sent without considering
        /// changes which are actually synchronized with the offline model, i.e. the actual semantics of the notification cover all changes.</param>
        void SubscribeToContentChanges(IConnectionSurrogate connection, System.Action<IOnlineSubscription> subscribingFinishedCallback, System.Action contentChangedCallback);

        /// <summary>
        /// Unsubscribes from content changes at the given online target controlled by this instance. The subscription operation is executed asynchronously.
        /// </summary>
        /// <param name="connection">The connection associated with the online target.</param>
        /// <param name="subscription">The subscription to be cancelled.</param>
        void UnsubscribeFromContentChanges(IConnectionSurrogate connection, IOnlineSubscription subscription);
    }
}
