/*
 * Combines the callback target and the change descriptor into one subscriber contract for compile
 * unit notifications. It also carries a settable meta subscription and an instance filter.
 */
using Siemens.Welrator.Lang.Common.Notification;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    internal interface ICompileUnitNotificationSubscriber : ICompileUnitNotificationCallbackTarget, ICallbackTarget<ICompileUnitChanges, ICompileUnitChange, ICompileUnit, ICompileUnitNotificationDescription>, ICompileUnitNotificationDescriptor
    {
        IMetaSubscription MetaSubscription { get; set; }
        IInstanceFilter Filter { get; }
    }
}
