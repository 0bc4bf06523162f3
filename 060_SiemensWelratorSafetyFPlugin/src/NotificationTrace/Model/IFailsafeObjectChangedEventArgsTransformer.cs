/*
 * Turns a failsafe object changed event into generic change entries for the notification trace.
 * The bulk method returns a sequence of entries for one event. The single-entry method builds one
 * entry from a change description, the event and its trace info.
 */
using System.Collections.Generic;

using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.FPlugin.NotificationTrace.Model
{
    internal interface IFailsafeObjectChangedEventArgsTransformer
    {
        IEnumerable<INotificationTraceGenericChangeEntry>
            TransformToGenericChangeEntriesEvent(IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs);

        INotificationTraceGenericChangeEntry CreateGenericChangeEntry(IChangeDescription genericChange,
            IFailsafeObjectChangedEventArgs failsafeObjectChangedEventArgs,
            IFailsafeObjectChangedEventTraceInfo traceInfo);
    }
}
