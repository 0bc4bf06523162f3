/*
 * Creates change publishers for going online, each tied to a pair of offline and online targets.
 * Each publisher is returned as IDisposable, and the caller owns it and disposes it. Six of the
 * seven creators also take an IPublishSwitch.
 */
using System;
using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oam;
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Notifications.Publishers
{
    internal interface IPublisherFactoryForGoingOnline
    {
        IDisposable CreateFingerprintChangePublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);

        IDisposable CreateDocumentFingerprintChangePublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);

        IDisposable CreateOBEventChangePublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);

        IDisposable CreateOnlineTargetContentChangePublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);

        /// <summary>
        /// This creator takes neither an offline target nor a switch, so it cannot be turned on or
        /// off through an IPublishSwitch like the others.
        /// </summary>
        IDisposable CreateOnlineTargetOnlineStatePublisher(
            ISwControllerTarget onlineTarget);

        IDisposable CreateSwBlockChangePublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);

        IDisposable CreateTagModifiedPublisher(
            ISwControllerTarget offlineTarget,
            ISwControllerTarget onlineTarget,
            IPublishSwitch publishSwitch);
    }
}
