/*
 * Singles out changes to objects whose type is in a fixed ignore set, which holds only
 * S7ControllerTargetData, provided the causing object is valid. Such events are relevant, yet
 * CheckForMatches never reports a match. When tracing is on, it first records every changed
 * attribute and link of the event as filtered by this filter, under the context's client
 * identifier.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.AccessControl.EventFilter
{
    internal class GenericObjectTypeFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        private readonly HashSet<TypeId> m_IgnoredObjectTypes = new HashSet<TypeId>
                                                               {
                                                                   S7ControllerTargetData.TypeId
                                                               };

        protected override bool FilterPredicate(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // HasValidCausingObject is tested first, so GetObjectType is not called for events
            // without a valid causing object.
            return eventArgs.CausingObject.HasValidCausingObject && m_IgnoredObjectTypes.Contains(eventArgs.ChangedRawObject.GetObjectType().Id);
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // Here eventArgs must also implement IFailsafeCoreObjectChangedEventArgsTraceable, or
            // the cast throws InvalidCastException. The changed attributes and the changed links
            // are both recorded under the client identifier and FilterName.
            if (eventFilterContext.TraceFilterEnabled)
            {
                ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredAttributes(eventFilterContext.EventManagerClientIdentificator, FilterName, eventArgs.ObjectChanges.GetChangedAttributes());
                ((IFailsafeCoreObjectChangedEventArgsTraceable)eventArgs).SetFilteredRelations(eventFilterContext.EventManagerClientIdentificator, FilterName, eventArgs.ObjectChanges.GetChangedLinks());
            }

            return false;
        }
    }
}
