/*
 * Handles changes to LoadableSWObjectS7Data objects by making their parent the causing object. The
 * predicate admits only events with a valid causing object of exactly that type, and every
 * admitted event then matches.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
    internal class LoadableSWObjectS7DataEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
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

            bool returnValue = eventArgs.CausingObject.HasValidCausingObject
                && eventArgs.ChangedRawObject.GetObjectType().Id == Automation.DomainModel.LoadableSWObjectS7Data.TypeId;

            return returnValue;
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            var parentCoreObject = eventArgs.ChangedRawObject.GetParent();
            // Replaces the causing object with the parent, keyed by its id string, so later
            // readers of eventArgs see the parent; a null parent would throw
            // NullReferenceException on the Id access.
            eventArgs.ExchangeCausingObject(parentCoreObject.Id.ToString(), parentCoreObject);

            return true;
        }
    }
}
