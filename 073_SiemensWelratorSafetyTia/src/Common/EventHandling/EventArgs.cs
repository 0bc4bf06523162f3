/*
 * Declares the two event argument shapes for changes to core objects. One carries the object
 * changes, model changes and notification id, and the other carries a block interface changed
 * object. Both build on the shared changed-event, handling and object exchange interfaces.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeCoreObjectChangedEventArgs: IFailsafeObjectChangedEventArgs<ICoreObject>,
                                                          IFailsafeObjectChangedHandable,
                                                          IFailsafeObjectChangeObjectExchange
    {
        IObjectChanges ObjectChanges { get; }
        IModelChanges ModelChanges { get; }
        NotificationId NotificationId { get; }
    }

    /// <summary>
    /// Of the two shapes, only this one lists IFailsafeObjectChangedEventArgsTraceable among its
    /// bases.
    /// </summary>
    public interface IFailsafeBlockInterfaceChangedEventArgs : IFailsafeObjectChangedEventArgs<ICoreObject>,
                                                               IFailsafeObjectChangedHandable,
                                                               IFailsafeObjectChangeObjectExchange,
                                                               IFailsafeObjectChangedEventArgsTraceable
    {
        IBlockInterfaceChangedObject BlockInterfaceChangedObject { get; }
    }
}
