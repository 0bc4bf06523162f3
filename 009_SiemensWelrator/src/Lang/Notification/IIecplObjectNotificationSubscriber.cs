/*
 * Merges the callback target and the notification description into one subscriber contract for
 * block logic objects, with a settable meta subscription.
 */
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Notification
{
    internal interface IIecplObjectNotificationSubscriber : IIecplObjectNotificationCallbackTarget, ICallbackTarget<IIecplObjectChanges, IIecplObjectChange, IIECPLObject, IIecplNotification>, IIecplObjectNotificationDescription
    {
        IMetaSubscription MetaSubscription { get; set; }
    }
}
