/*
 * Write side of event tracing: each filtering client identifies itself with an
 * EventManagerClientIdentificator and can mark the event as fired for it, or record the generic
 * change descriptions it filtered together with a free-text note.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    public interface IFailsafeObjectChangedEventArgsTraceable
    {
        void SetFiringEvent(EventManagerClientIdentificator eventManagerClientIdentificator);
        void SetFilteredGenericData(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<IChangeDescription> changes);
    }
}
