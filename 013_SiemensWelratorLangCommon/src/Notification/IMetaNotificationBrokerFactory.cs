namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A factory for creation of IMetaNotificationBroker.
    /// </summary>
    internal interface IMetaNotificationBrokerFactory
    {
        /// <summary>
        ///     Gets the meta notification broker.
        /// </summary>
        /// <returns>
        ///     Meta notification broker which depends on the underlying technology.
        /// </returns>
        IMetaNotificationBroker GetInstance();
    }
}
