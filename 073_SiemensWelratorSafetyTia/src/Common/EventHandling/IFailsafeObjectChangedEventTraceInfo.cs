/*
 * One trace record tied to an event source: whether the event fired for it, and the filtered
 * generic changes held in a dictionary keyed by string. The two setters mirror
 * IFailsafeObjectChangedEventArgsTraceable but take no client identity, since EventSource already
 * names the client.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeObjectChangedEventTraceInfo
    {
        bool HasFilteredGenericChanges { get; }
        IDictionary<string, IEnumerable<IChangeDescription>> FilteredGenericChanges { get; }
        EventManagerClientIdentificator EventSource { get; }
        bool IsFiringEvent { get; }
        void SetFiringEvent();
        void SetFilteredGenericChanges(string additionalInfo, IEnumerable<IChangeDescription> genericChanges);
    }
}
