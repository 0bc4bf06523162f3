/*
 * Chooses the change-entry transformer from the event arguments, so the transformer used can
 * differ from one event to the next.
 */
using Siemens.Welrator.Safety.Tia.Common.EventHandling;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal interface INotificationTraceFactory
    {
        IFailsafeObjectChangedEventArgsTransformer GetEventArgsTransformer(IFailsafeObjectChangedEventArgs args);
    }
}
