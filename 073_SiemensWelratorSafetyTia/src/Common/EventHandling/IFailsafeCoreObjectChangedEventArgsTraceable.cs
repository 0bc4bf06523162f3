/*
 * Extends event tracing for core-object changes: besides marking the firing event and recording
 * generic filtered data, a filtering client can record the relation changes and attribute changes
 * it filtered, each call tagged with the client's identity and a free-text note.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    
    public interface IFailsafeCoreObjectChangedEventArgsTraceable : IFailsafeObjectChangedEventArgsTraceable
    {
        void SetFilteredRelations(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<ILinkChange> relationChanges);
        void SetFilteredAttributes(EventManagerClientIdentificator eventManagerClientIdentificator, string additionalInfo, IEnumerable<IAttributeChange> attributeChanges);
    }
}
